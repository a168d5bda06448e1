/*
 * Base for modal windows that pause the game and release a locked mouse cursor while shown, then
 * restore both when hidden.
 */
using UnityEngine;
using EVDEFEN.Common.Game;
using Testing;

namespace EVDEFEN.Common.UI.Window
{
    public class ModalWindowMediator : WindowMediator
    {
        bool lockCursor;

        /// <summary>
        /// Set by Show and cleared by Hide, so UnpauseGame runs once per PauseGame even if Hide is
        /// called again.
        /// </summary>
        bool isPaused;


        public override bool IsModal
        {
            get
            {
                return true;
            }
        }

        public override void Show()
        {
            isPaused = true;
            UnitySingleton<DemoTimeManager>.Instance.PauseGame();

            if (Input.mousePresent &&
                 UnitySingleton<MouseController>.Instance != null &&
                 UnitySingleton<MouseController>.Instance.useMouseCursor)
            {
                // Records the lock state only when a mouse cursor is in use; Hide relocks the
                // cursor only if it was locked when Show ran.
                lockCursor = Screen.lockCursor;
                if (lockCursor)
                {
                    UnitySingleton<MouseController>.Instance.ReleaseCursor();
                }
            }

            base.Show();
        }

        public override void Hide()
        {
            base.Hide();

            // put back the lock stat we found on enter
            if (lockCursor)
            {
                UnitySingleton<MouseController>.Instance.LockCursor();
            }

            if (isPaused)
            {
                isPaused = false;
                UnitySingleton<DemoTimeManager>.Instance.UnpauseGame();
            }
        }
    }
}
