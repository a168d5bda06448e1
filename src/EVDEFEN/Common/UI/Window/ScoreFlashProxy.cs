/*
 * Forwards messages to the ScoreFlash singleton only when the scene has one, checking at most once
 * until Reset is called. The check looks for an active object named Canvas that has a Canvas
 * component and a ScoreFlash beneath it, inactive ones included. While no ScoreFlash is found,
 * pushes are dropped.
 */
using EVDEFEN.Common;
using UnityEngine;
using UnityEngine.UI;

namespace EVDEFEN.Common.UI.Window
{

    public class ScoreFlashProxy
    {

        private static bool hasScoreFlash = false;
        private static bool checkedScoreFlash = false;

        public static void PushLocal(object message)
        {
            if (hasScoreFlash)
            {
                ScoreFlash.Instance.PushLocal(message);
            }
            else if (!checkedScoreFlash)
            {
                checkScoreFlash();
                // The recursion goes one level at most, because checkedScoreFlash is now true.
                PushLocal(message);
            }
        }

        public static void PushLocal(object message, Color color)
        {
            if (hasScoreFlash)
            {
                ScoreFlash.Instance.PushLocal(message, color);
            }
            else if (!checkedScoreFlash)
            {
                checkScoreFlash();
                PushLocal(message, color);
            }
        }

        public static void Reset()
        {
            // LevelManager calls this on each level load, so the next push checks again.
            hasScoreFlash = false;
            checkedScoreFlash = false;
        }

        private static void checkScoreFlash()
        {
            // Returns only an active object with exactly this name.
            GameObject canvasGO = GameObject.Find("Canvas");
            if (canvasGO != null)
            {
                Canvas canvas = canvasGO.GetComponent<Canvas>();
                if (canvas != null)
                {
                    ScoreFlash[] scoreFlashArray = canvasGO.GetComponentsInChildren<ScoreFlash>(true);
                    if (scoreFlashArray.Length > 0)
                    {
                        hasScoreFlash = true;
                    }
                }
            }
            checkedScoreFlash = true;
        }
    }

}
