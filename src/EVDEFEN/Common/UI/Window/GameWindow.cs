/*
 * Lets callers Show and Hide a window the same way whether or not a WindowMediator sits on the
 * same object. With a mediator, both calls go to it; otherwise the GameObject is toggled directly.
 * Every window hides itself in Awake.
 */
using EVDEFEN.Common;
using UnityEngine;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Window
{
    public class GameWindow : UnityBehaviour
    {

        private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        public GameObject window;
        public WindowMediator mediator;

        /// <summary>
        /// A window under an inactive parent reports closed.
        /// </summary>
        public bool IsOpen { get { return gameObject.activeInHierarchy; } }
        /// <summary>
        /// Without a mediator a window is never modal.
        /// </summary>
        public bool IsModal { get { return mediator != null ? mediator.IsModal : false; } }

        protected override void Awake()
        {
            base.Awake();
            // Replaces any Inspector value, and is null without a WindowMediator.
            mediator = GetComponent<WindowMediator>();
            Hide();
        }

        public void Show()
        {
            if (mediator != null)
            {
                mediator.Show();
            }
            else
            {
                showOnCanvas();
            }
        }

        public void Hide()
        {
            if (mediator != null)
            {
                mediator.Hide();
            }
            else
            {
                hideOnCanvas();
            }
        }

        private void showOnCanvas()
        {
            logger.Log("showOnCanvas {0}", fullName);
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            RectTransform rect = GetComponent<RectTransform>();
            // Zero offsets put the rect's edges on its anchors; with stretched anchors this fills
            // the parent.
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
        }

        private void hideOnCanvas()
        {
            logger.Log("hideOnCanvas {0}", fullName);
            gameObject.SetActive(false);
        }

    }
}
