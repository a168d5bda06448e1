/*
 * Shows one modal dialog at a time through a shared modal window. Each call clones the caller's
 * content prefab and hands the mediator a DialogData pointing at the clone, with this manager's
 * own close handler. It then opens the window through WindowManager. On close, dialogClosed
 * destroys the clone and passes the result to the caller's callback. The clone and the callback
 * are held in two fields, so a second dialog shown before the first closes replaces both.
 */
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Window
{

    /// <summary>
    /// Callers fill this in; callback and callerContext are set from code, not the Inspector.
    /// </summary>
    [System.Serializable]
    public class DialogData
    {
        public DialogType dialogType;
        public Image iconImage;
        public string titleText;
        public GameObject extraContent;
        [HideInInspector] public DialogManager.DialogClosed callback;
        [HideInInspector] public object callerContext;
    }


	public class DialogManager : UnitySingleton<DialogManager>
    {

		private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        public delegate void DialogClosed(DialogResult result, object callerContext);

        public GameObject modalWindow;
        public ModalDialogMediator mediator;
        public GameObject currentDialogContent;
        private DialogClosed dialogClosedDelegate;

        protected override void Awake()
        {
            // modalWindow must be assigned. The mediator always comes from it, replacing any
            // Inspector value.
            base.Awake();
            mediator = modalWindow.GetComponent<ModalDialogMediator>();
        }

        public void ShowDialog(GameObject dialogContent)
        {
            ShowDialog(new DialogData()
            {
                extraContent = dialogContent
            });
        }

        public void ShowDialog(DialogData data) 
        {
			logger.Log("ShowDialog={0}", UnityBehaviour.GetHierarchy(data.extraContent));

            if (mediator != null)
            {

                // The clone starts inactive. Without extraContent there is no clone and nothing to
                // destroy on close.
                if (data.extraContent != null)
                {
                    currentDialogContent = Instantiate(data.extraContent) as GameObject;
                    currentDialogContent.SetActive(false);
                }
                else
                {
                    currentDialogContent = null;
                }

                // After this call, data.callback still points at dialogClosed.
                dialogClosedDelegate = data.callback;
                data.callback = dialogClosed;

                // The modal gets the clone; the caller's data keeps its content for the next show.
                GameObject extraContent = data.extraContent;
                data.extraContent = currentDialogContent;
                mediator.SetupDialog(data);
                data.extraContent = extraContent;
            }
            // The window opens even without a mediator; in that case no clone or setup happens.
            WindowManager.Instance.ShowWindow(modalWindow);
        }

        /// <summary>
        /// callerContext comes from the mediator and is passed on unchanged.
        /// </summary>
        private void dialogClosed(DialogResult result, object callerContext)
        {
            logger.Log("DialogClosed result={0}", result);

            if (currentDialogContent != null)
            {
                Destroy(currentDialogContent);
            }

            if (dialogClosedDelegate != null)
            {
                DialogClosed closedDelegate = dialogClosedDelegate;
                // Cleared before the call so that a second close does not notify the caller again.
                dialogClosedDelegate = null;
                closedDelegate(result, callerContext);
            }
        }

    }

}
