/*
 * A button that, on click, loads the Unity scene of a level ID, or else notifies registered
 * listeners with the context model and opens the window named by GotoWindow.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using System;
	
	using UnityEngine;
	using UnityEngine.UI;
	
	using GALTARIO.Common.Model;
	using GALTARIO.Common.UI.Window;
	using GALTARIO.Common.Unity;
	using GALTARIO.Game.Model;

	[RequireComponent(typeof(Button))]
	public class SmartButton : SmartComponent {
		public ID GotoWindow;
		public bool PropagateContext = false;
		
		protected Button _button;
		private Action<IModel> _onClick;

		protected override void Awake() {
			_button = GetComponent<Button>();
			_button.onClick.AddListener(Go);
		}
		
		protected override void Start() {
			base.Start();
		}

		public void RegisterClickListener(Action<IModel> cb) {
			_onClick += cb;
		}
		
		public void UnregisterClickListener(Action<IModel> cb) {
			_onClick -= cb;
		}

		protected virtual void Go(){
			// Level IDs end here: no listeners and no window. An unknown level only logs an empty
			// scene name.
			if (GotoWindow.InCollection == ModelCollectionType.LEVEL) {
				LevelModel lm = Storage.GetLevel (GotoWindow);
				XDebug.Log("Application.LoadLevel={0}", lm == null ? string.Empty : lm.UnitySceneName);
				if (lm != null) Application.LoadLevel (lm.UnitySceneName);
				return;
			}

			// fire callback
			if (_context != null && _onClick != null) {
				// Listeners run only when a context is set.
				_onClick(_context.RawModel);
			}
			
			if (GotoWindow != ID.UNASSIGNED) {
				if (PropagateContext) {
					// This branch reads _context.RawModel, so PropagateContext needs a context to
					// be set before the click.
					UnitySingleton<WindowManager>.Instance.ShowWindowWithContext(GotoWindow, _context.RawModel);
				} else {
					UnitySingleton<WindowManager>.Instance.ShowWindow(GotoWindow);
				}
			}
		}

		protected override void OnPropertyChange(ObservableProperty property) {}
		protected override void OnSetContext() {}
	}
}
