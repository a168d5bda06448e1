/*
 * Drives a modal dialog with four buttons; Show keeps either the OK/Cancel pair or the Yes/No pair
 * active. SetupDialog copies the icon, question text, extra content, callback and caller context
 * from DialogData, and callers may instead set the public fields directly. A button click first
 * goes back in the window manager, then destroys everything under the custom content root and
 * invokes the close callback once with the matching DialogResult. Show releases a locked mouse
 * cursor, and Hide locks it again.
 */
using UnityEngine;
using EVDEFEN.Common.Game;
using Testing;
using UnityEngine.UI;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Window
{
    public class ModalDialogMediator : WindowMediator
    {
        public DialogType dialogType;

        public Image iconImage;
        public Text question;

        public Button yesButton;
        public Button noButton;
        public Button okButton;
        public Button cancelButton;

        public GameObject customContentRoot;

        /// <summary>
        /// Cleared just before it is invoked, so each setup yields at most one callback even if
        /// several clicks arrive.
        /// </summary>
        public DialogManager.DialogClosed dialogClosedDelegate;

        /// <summary>
        /// Handed back unchanged to the callback so the caller can tell which request is being
        /// answered.
        /// </summary>
        private object callerContext;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public override bool IsModal {
            get {
                return true;
            }
        }

        /// <summary>
        /// Records whether the cursor was locked when Show ran; it is updated only when a mouse is
        /// present and the MouseController uses a cursor, otherwise the previous value remains.
        /// </summary>
        bool lockCursor;

        protected override void Awake()
        {
            base.Awake();

            yesButton.onClick.AddListener(yesButtonClick);
            noButton.onClick.AddListener(noButtonClick);
            okButton.onClick.AddListener(okButtonClick);
            cancelButton.onClick.AddListener(cancelButtonClick);
        }

        public override void Show() {

            // some games turn on the cursor but disable it as the mouse moves
            if ( Input.mousePresent && UnitySingleton<MouseController>.Instance != null &&
                 UnitySingleton<MouseController>.Instance.useMouseCursor) {
                lockCursor = Screen.lockCursor;
                if ( lockCursor ) {
                    UnitySingleton<MouseController>.Instance.ReleaseCursor();
                }
            }

            // Any type other than OK_CANCEL shows the Yes/No pair.
            if (dialogType == DialogType.OK_CANCEL) {
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                okButton.gameObject.SetActive(true);
                cancelButton.gameObject.SetActive(true);
            }
            else {
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                okButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(false);
            }

            base.Show();
        }

        public override void Hide() {
            base.Hide();

            // put back the lock stat we found on enter
            if ( lockCursor ) {
                UnitySingleton<MouseController>.Instance.LockCursor();
            }
        }

        public void SetupDialog(DialogData data)
        {
            logger.Log("SetupDialog={0} '{1}'", data.dialogType, data.titleText);

            dialogType = data.dialogType;
            dialogClosedDelegate = data.callback;
            callerContext = data.callerContext;

            // The icon and question are hidden when their data is null; only the sprite is copied,
            // not the Image component.
            if (data.iconImage != null) {
                iconImage.sprite = data.iconImage.sprite;
            }
            iconImage.gameObject.SetActive(data.iconImage != null);

            // force for modal that only have icon (future use)
            if (data.titleText != null) {
                question.text = data.titleText;
            }
            question.gameObject.SetActive(data.titleText != null);

            var extraContent = data.extraContent;
            if ( extraContent != null ) {
                // Content without children is moved in whole and shown (DialogManager hands an
                // inactive clone); otherwise only its children move and the empty holder stays
                // where it was.
                if ( extraContent.transform.childCount == 0 ) {
                    extraContent.transform.SetParent( customContentRoot.transform, false );
                    extraContent.SetActive( true );
                }
                else {
                    while ( extraContent.transform.childCount > 0 ) {
                        var child = extraContent.transform.GetChild(0).gameObject;
                        child.transform.SetParent ( customContentRoot.transform, false );
                    }
                }
            }
            customContentRoot.SetActive( data.extraContent != null );
        }

        /// <summary>
        /// Each click handler goes back in the window manager before reporting the result, so the
        /// dialog is already leaving when the callback runs.
        /// </summary>
        private void yesButtonClick()
        {
            logger.Log("yesButtonClick {0}", fullName);
            UnitySingleton<WindowManager>.Instance.GoBack();
            dialogClosed(DialogResult.YES);
        }

        private void noButtonClick()
        {
            logger.Log("noButtonClick {0}", fullName);
            UnitySingleton<WindowManager>.Instance.GoBack();
            dialogClosed(DialogResult.NO);
        }

        private void okButtonClick()
        {
            logger.Log("okButtonClick {0}", fullName);
            UnitySingleton<WindowManager>.Instance.GoBack();
            dialogClosed(DialogResult.OK);
        }

        private void cancelButtonClick()
        {
            logger.Log("cancelButtonClick {0}", fullName);
            UnitySingleton<WindowManager>.Instance.GoBack();
            dialogClosed(DialogResult.CANCEL);
        }

        private void dialogClosed(DialogResult result)
        {
            logger.Log("dialogClosed={0} delegate={1}", result, dialogClosedDelegate == null ? "no" : "yes");

            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // the loop and every child is visited; this also removes content that SetupDialog or a
            // caller moved here.
            if ( customContentRoot.transform.childCount > 0 ) {

                for ( int index = 0; index < customContentRoot.transform.childCount; index ++ ) {
                    GameObject returnPage = customContentRoot.transform.GetChild(index).gameObject;
                    Destroy(returnPage);
                }

            }

            if ( dialogClosedDelegate != null ) {
                var callback = dialogClosedDelegate;
                dialogClosedDelegate = null; // ensure we only send one callback
                callback(result, callerContext);
            }
        }


    }
}
