/*
 * Sets up an ad-style modal. On Awake it points the UrlButton found among its children at the
 * comic URL from the game config. Init wires both buttons to close the window first and then run
 * the stored handler.
 */
using UnityEngine.UI;
using GALTARIO.Common.UI.SmartUI;


namespace GALTARIO.Common.UI.Window {
    public class AdModalWindow : ModalWindow {

        protected override void Awake() {
            base.Awake();
            UrlButton comicAmazon = GetComponentInChildren<UrlButton>();
            comicAmazon.url = Game.Model.Storage.GameConfig.ComicAmazonUrl;
        }

        public override void Init (
            ModalWindowMode mode,
            string title,
            string content,
            System.Action okClickHandler,
            System.Action cancelClickHandler
        ) {

            // Mode is always forced to AD, and the mode, title and content arguments are ignored.
            // Buttons are neither reset nor shown here. Cancel is selected last, so it ends up as
            // the default selection.
            Mode = ModalWindowMode.AD;
            _onOkPress = okClickHandler;
            _onCancelPress = cancelClickHandler;

            _okButton.onClick.AddListener (AutoClose);
            _okButton.onClick.AddListener (OkButtonPressed);
            Game.UI.SelectedDefault.SetSelected (_okButton.gameObject);

            _cancelButton.onClick.AddListener (AutoClose);
            _cancelButton.onClick.AddListener (CancelButtonPressed);
            Game.UI.SelectedDefault.SetSelected (_cancelButton.gameObject);
        }
    }
}
