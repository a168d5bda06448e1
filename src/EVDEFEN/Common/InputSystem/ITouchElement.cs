/*
 * Base for on-screen touch controls. A control claims at most one finger through ListenToTouch and
 * frees it through ReleaseTouch; subclasses decide what each touch event and PostProcess do.
 */
using UnityEngine;

namespace GALTARIO.Common.InputSystem
{
	public abstract class ITouchElement : MonoBehaviour 
	{
		public abstract void ProcessTouchEvent( Touch touch );

		public abstract void PostProcess();
		
		public ITouchElement()
		{
			IsBeingTouched = false;
			// -1 marks that no finger is registered, since Unity finger ids are never negative.
			_registeredTouchId = -1;
		}

		public bool IsBeingTouched { get; private set; }

		public virtual void ListenToTouch( Touch touch )
		{
			// While a finger is held, further calls are ignored, so the first finger keeps the
			// control.
			if ( !IsBeingTouched )
			{
				_registeredTouchId = touch.fingerId;
				IsBeingTouched = true;
			}
		}
		
		public virtual void ReleaseTouch( Touch touch )
		{
			if ( IsBeingTouched )
			{
				_registeredTouchId = -1;
				IsBeingTouched = false;
			}
		}

		protected Touch _lastTouchData;
		protected int _registeredTouchId;
	}
}
