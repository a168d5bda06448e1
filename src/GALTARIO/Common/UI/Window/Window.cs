/*
 * Base screen component. It opens and closes by toggling its GameObject. It keeps a list of its
 * interactable child Selectables so they can be locked and unlocked as a group. It can carry a
 * single model context or an array of them, set just before showing or hiding. Show zeroes the
 * RectTransform offsets so the window fills its anchors, then broadcasts OnWindowShow through its
 * hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Game.UI;

namespace GALTARIO.Common.UI.Window {
	public class Window : UnityBehaviour {
      private RectTransform _rect;
      private List<Selectable> _selectables;

      public string WindowTitle;
      public ID WindowId;

      /// <summary>
      /// ModalWindow overrides this to return true.
      /// </summary>
      public virtual bool IsModal {
         get {
            return false;
         }
      }

		public bool IsInteractable {
			get;
			protected set;
		}

      public bool IsOpen {
         get {
            return gameObject.activeInHierarchy;
         }
      }

      /// <summary>
      /// Re-enables the Selectables captured by the last scan and skips destroyed entries. It gives
      /// selection to each one carrying a SelectedDefault, so if several do, the last one wins.
      /// </summary>
      public void EnableInteractable () {
			IsInteractable = true;
			for (int i = 0; i < _selectables.Count; i++) {
				if (_selectables[i] != null) {
					_selectables [i].interactable = true;
					if (_selectables [i].GetComponent<SelectedDefault> ()) {
                     SelectedDefault.SetSelected (_selectables[i].gameObject);
					}
				}
			}
      }

      /// <summary>
      /// Re-scans first, so only controls that are interactable right now are captured. Ones
      /// already disabled stay out of the list and are not switched on by EnableInteractable.
      /// </summary>
      public void DisableInteractable () {
         IsInteractable = false;
         _selectables.Clear ();
         FindSelectable ();
         for (int i = 0; i < _selectables.Count; i++) {
            _selectables[i].interactable = false;
         }
      }

      protected override void Awake ()
      {
         base.Awake ();
         _rect = GetComponent<RectTransform> ();
         _selectables = new List<Selectable> ();
         FindSelectable ();
         IsInteractable = true;
      }

      protected void FindSelectable ()
      {
         Selectable[] components = base.GetComponentsInChildren<Selectable> ();
         for (int i = 0; i < components.Length; i++) {

            // Skipping non-interactable controls keeps them from being turned on by
            // EnableInteractable.
            if (!(components [i].interactable)) {
               continue;
            }
            _selectables.Add (components [i]);
         }
      }

      /// <summary>
      /// These values persist after hiding, and the Hide variants overwrite them too.
      /// </summary>
      private IModel _context;
      private IModel[] _multiContext;

      public IModel GetWindowContext ()
      {
         return _context;
      }

      public IModel[] GetWindowMultiContext ()
      {
         return _multiContext;
      }

      public virtual void Show ()
      {
         if (!gameObject.activeSelf) {
            gameObject.SetActive (true);
         }
         _rect.offsetMax = Vector2.zero;
         _rect.offsetMin = Vector2.zero;

         BroadcastMessage ("OnWindowShow", SendMessageOptions.DontRequireReceiver);
      }

      public virtual void ShowWithContext (IModel context)
      {
         _context = context;
         Show ();
      }

      public virtual void ShowWithContext (IModel[] multiContext)
      {
         _multiContext = multiContext;
         Show ();
      }

		public virtual void Hide () 
      {
			gameObject.SetActive (false);
		}

      public virtual void HideWithContext (IModel context) {
         _context = context;
         Hide ();
      }

      public virtual void HideWithContext (IModel[] multiContext) {
         _multiContext = multiContext;
         Hide ();
      }
	}
}
