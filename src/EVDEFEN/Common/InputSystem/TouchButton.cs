/*
 * Button that reports held, pressed-this-cycle and released-this-cycle states and shows
 * PressedColor while held. _pressedBefore is set by any event after Began and cleared in
 * PostProcess, which separates the first cycle of a press from later ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Common.InputSystem
{
	public class TouchButton : ITouchElement
	{
		public Color DefaultColor;
		public Color PressedColor;

		private bool _pressedBefore;
		private float _timeEnd;
		private Image _uiReference;

		// Use this for initialization
		void Start () 
		{
			_uiReference = GetComponent<Image>();
			
			if ( _uiReference !=  null )
			{
				_uiReference.color = DefaultColor;
			}
		}
	
		public override void ProcessTouchEvent( Touch touch )
		{
			// The finger id is not checked here.
			if ( touch.phase != TouchPhase.Began && !_pressedBefore )
			{
				_pressedBefore = true;
			}

			// An Ended touch first sets _pressedBefore above and then releases the button, so
			// GetButtonUp returns true until PostProcess.
			if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				// Release fully
				ReleaseTouch( touch );
			}
		}

		public override void ListenToTouch( Touch touch ) 
		{ 
			base.ListenToTouch( touch );

			// Change State
			if ( _uiReference != null )
			{
				_uiReference.color = PressedColor;
			}
		}

		public override void ReleaseTouch( Touch touch )
		{
			base.ReleaseTouch( touch );

			if ( _uiReference != null )
			{
				_uiReference.color = DefaultColor;
			}
		}
		
		public override void PostProcess ()
		{
			// Clean Up
			_pressedBefore = false;
		}

		public bool GetButton()
		{
			return IsBeingTouched;
		}

		public bool GetButtonUp()
		{
			if ( !IsBeingTouched && _pressedBefore )
			{
				return true;
			}
			return false;
		}

		public bool GetButtonDown()
		{
			// True only while held and before any non-Began event has come in since the last
			// PostProcess.
			if ( IsBeingTouched && !_pressedBefore )
			{
				return true;
			}
			return false;
		}
	}
}
