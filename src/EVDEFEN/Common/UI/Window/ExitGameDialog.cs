/*
 * Opens an OK/Cancel exit prompt through the window manager and quits the application when the
 * answer is OK. Optional extra content is kept as an inactive copy under this object and cloned
 * into the dialog's custom area each time the prompt opens.
 */
using UnityEngine;
using GALTARIO.Util;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.Util;

namespace EVDEFEN.Common.UI.Window
{
    public class ExitGameDialog : UnityBehaviour
    {
        public GameObject dialogContent;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        protected override void Awake()
        {
            base.Awake();
        }

        public void ExitGame(GameObject modalDialog)
        {
            logger.Log("ExitGame using '{0}' custom content '{1}'", 
                       GetHierarchy(modalDialog),
                       GetHierarchy(dialogContent));

            // A parentless dialogContent, such as a prefab asset, is replaced once by an inactive
            // child copy named ExitContent; later calls find it already parented and skip this
            // step.
            if (dialogContent != null && dialogContent.transform.parent == null)
            {
                dialogContent = Instantiate(dialogContent) as GameObject;
                dialogContent.SetActive(false);
                dialogContent.name = "ExitContent";
                dialogContent.transform.SetParent(gameObject.transform, false);
            }

            // Without a ModalDialogMediator the window is still shown, but without this setup or
            // the quit callback.
            var dialogMediator = modalDialog.GetComponent<ModalDialogMediator>();
            if ( dialogMediator != null )
            {
                dialogMediator.question.text = "Do you really want to exit?";
                dialogMediator.dialogType = DialogType.OK_CANCEL;
                dialogMediator.dialogClosedDelegate = DialogClosed;
                // The dialog destroys its content on close, so it shows a clone of the kept copy.
                if (dialogContent != null)
                {
                    GameObject content = Instantiate(dialogContent) as GameObject;
                    content.transform.SetParent(dialogMediator.customContentRoot.transform, false);
                    content.SetActive(true);
                }
                dialogMediator.customContentRoot.SetActive(dialogContent != null);
            }
            UnitySingleton<WindowManager>.Instance.ShowWindow(modalDialog);
        }

        private void DialogClosed(DialogResult result, object callerContext)
        {
            logger.Log("DialogClosed={0}", result);

            // Only OK quits; Cancel, or any other result, keeps the game running.
            if (result == DialogResult.OK)
            {
                Application.Quit();
            }
            else if (dialogContent != null)
            {
                // The copy stays under this object after the dialog closed on anything but OK.
                dialogContent.transform.SetParent(gameObject.transform, false);
            }
        }
    }
}
