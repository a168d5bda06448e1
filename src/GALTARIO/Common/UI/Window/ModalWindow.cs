/*
 * Base modal dialog. Awake looks up the title and content Text components by child path. Init
 * resets both buttons, shows and wires each button that has a handler, and fills in the localized
 * texts. Each shown button runs AutoClose before its own handler, and AutoClose unbinds the
 * buttons and asks the WindowManager singleton to close this window. Subclasses reuse the
 * protected handler fields and AutoClose with their own Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Common.UI.Window {
	public class ModalWindow : Window {

      protected Text _title = null;
      protected Text _content = null;
		public Button _okButton = null;
		public Button _cancelButton = null;
      protected System.Action _onOkPress = null;
      protected System.Action _onCancelPress = null;

      public ModalWindowMode Mode { get; protected set; }

      public override bool IsModal {
         get {
            return true;
         }
      }

      protected override void Awake () {
         base.Awake ();

         // Either child may be absent, in which case the matching Text field stays null.
         Transform transform = base.transform.FindChild ("Body/TitleBar/Title");
         if (transform != null) {
            _title = transform.GetComponent<Text> ();
         }

         transform = base.transform.FindChild ("Body/ContentText");
         if (transform != null) {
            _content = transform.GetComponent<Text> ();
         }
      }

      public virtual void Init (
         ModalWindowMode mode,
         string title,
         string content,
         System.Action okClickHandler,
         System.Action cancelClickHandler
      ) {

         Mode = mode;

			// Listeners from any earlier Init are cleared before the buttons are hidden, so
			// reusing the window doesn't stack handlers on the buttons.
			if (_okButton != null) {
				_okButton.onClick.RemoveAllListeners ();
				_okButton.gameObject.SetActive (false);
			}

			if (_cancelButton != null) {
				_cancelButton.onClick.RemoveAllListeners ();
				_cancelButton.gameObject.SetActive (false);
			}

         _onOkPress = okClickHandler;
         _onCancelPress = cancelClickHandler;

			if (_onOkPress != null) {
				_okButton.gameObject.SetActive (true);
				_okButton.onClick.AddListener (AutoClose);
				_okButton.onClick.AddListener (OkButtonPressed);
				Game.UI.SelectedDefault.SetSelected (_okButton.gameObject);
			}

			// When both handlers are given, cancel is selected after OK, so the cancel button
			// holds the default selection.
			if (_onCancelPress != null) {
				_cancelButton.gameObject.SetActive (true);
				_cancelButton.onClick.AddListener (AutoClose);
				_cancelButton.onClick.AddListener (CancelButtonPressed);
				Game.UI.SelectedDefault.SetSelected (_cancelButton.gameObject);
			}

			// With no handlers at all, the OK button still appears and acts only as a close
			// button.
			if (_onOkPress == null && _onCancelPress == null) {
				_okButton.gameObject.SetActive (true);
				_okButton.onClick.AddListener (AutoClose);
				Game.UI.SelectedDefault.SetSelected (_okButton.gameObject);
			}
	
         // Both title and content are localization keys, not display text.
         _title.text = Localization.Get (title);

         _content.text = Localization.Get (content);
      }

      /// <summary>
      /// Changes the content of the modal
      /// </summary>
      /// <param name="content">Content key.</param>
      public void ChangeContent(string content) {
         if (_content != null) {
            _content.text = Localization.Get (content);
         }
      }

      protected virtual void OkButtonPressed () {
         if (_onOkPress != null) {
            _onOkPress ();
         }
      }

      protected virtual void CancelButtonPressed () {
         if (_onCancelPress != null) {
            _onCancelPress ();
         }
      }

      /// <summary>
      /// Both buttons are hidden and unbound before the window closes, so a later Init starts from
      /// a clean state.
      /// </summary>
      protected void AutoClose () {
		if (_okButton != null) {
			_okButton.gameObject.SetActive (false);
			_okButton.onClick.RemoveAllListeners ();
		}

		if (_cancelButton != null) {
			_cancelButton.gameObject.SetActive (false);
			_cancelButton.onClick.RemoveAllListeners ();
		}

      Common.Unity.UnitySingleton<WindowManager>.Instance.CloseWindow (this);
	}
   }
}
