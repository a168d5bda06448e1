/*
 * Binds a UI component to one property of a model. SetContextModel converts the given model with
 * SmartModel.ToSmartModel and accepts it only when its Type equals ReferenceModel's text; it then
 * subscribes OnPropertyChange to PropertyOfModel and calls OnSetContext. Awake passes Refresh to
 * Storage.RegisterLoadListener, and Refresh re-runs OnSetContext while a context is bound. Start
 * binds to SpecificContext when it is set, and OnDestroy removes both the listener and the
 * subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;

namespace GALTARIO.Common.UI
{
	[ExecuteInEditMode]
	abstract public class SmartComponent : MonoBehaviour, Observer
	{
		protected static Dictionary<int, SmartModel> _componentsMap = new Dictionary<int, SmartModel>();

		[HideInInspector]
		[SerializeField]
		public ID ReferenceModel;
		
		[HideInInspector]
		public string PropertyOfModel;

		public ID SpecificContext;
		public bool CanRead = true;
		public bool CanWrite = false;
		
		protected SmartModel _context;

		virtual protected void Awake()
		{
			Storage.RegisterLoadListener(Refresh);
		}

        virtual protected void Start()
        {
            if (SpecificContext != null && SpecificContext != ID.UNASSIGNED)
                SetContextModel(Storage.GetModel(SpecificContext));
        }

		virtual public void SetContextModel(IModel context)
		{
			if (context == null) {
				Debug.LogError("SetContextModel of component " + transform.parent.name + "/" + name + ": given context is null");
				return;
			}
			// A context whose RawModel has gone null is dropped without calling Off, so the Id
			// check below never reads Id from a null RawModel.
			if (this._context != null && this._context.RawModel == null) {
				// something destroyed our context
				this._context = null;
			}
			if (this._context != null && this._context.RawModel.Id == context.Id) {
				// we're already bound
				return;
			}
			var newContext = SmartModel.ToSmartModel(context);
			var requiredModelType = this.ReferenceModel.ToString();
			// A model of another type is ignored without a log and leaves the current binding
			// untouched.
			if (!requiredModelType.Equals(newContext.Type)) {
				return;
			}
			if (this._context != null) {
				this._context.Off(PropertyOfModel, OnPropertyChange);
			}
			this._context = newContext;
			this._context.OnChange(PropertyOfModel, OnPropertyChange);
			OnSetContext();    
		}
		
		abstract protected void OnPropertyChange(ObservableProperty property);
		
		virtual protected void OnSetContext() {
			Debug.LogError("OnSetContext of component " + transform.parent.name + "/" + name);
		}

		public void Refresh ()
		{
			if (_context != null) {
				OnSetContext();
			}
		}

		virtual protected void OnDestroy()
		{
			Storage.UnregisterLoadListener(Refresh);
			if (_context != null) {
				_context.Off(PropertyOfModel, OnPropertyChange);
				_context = null;
			}
		}
	}
}
