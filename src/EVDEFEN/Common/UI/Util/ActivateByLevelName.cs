/*
 * Runs once, at Start. When LevelManager's current level name matches levelName, it sets the
 * target's active state; with usePrevious, the previous level name is compared instead. The
 * component then disables itself.
 */
using System;
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.UI.Window;
using UnityEngine;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Util
{
    public class ActivateByLevelName : MonoBehaviour
    {

        private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        public string levelName;
        public bool activate;
        public bool usePrevious;
        public GameObject target;

        void Start()
        {
            String levelCheck = usePrevious ? LevelManager.Instance.PreviousLevel : LevelManager.Instance.CurrentLevel;

            logger.Log("ActivateByLevelName levelName={0} activate={1} usePrevious={2} target={3} levelCheck={4}", levelName, activate, usePrevious, UnityBehaviour.GetHierarchy(target), levelCheck);

            // The comparison is exact and case-sensitive, and nothing happens when target is
            // unset.
            if (target != null && levelName == levelCheck)
            {
                // activeInHierarchy is false under an inactive parent, so such a target is treated
                // as inactive and SetActive(true) changes only its own flag.
                if (target.activeInHierarchy != activate)
                {
                    logger.Log("Target '{0}' SetActive({1})", UnityBehaviour.GetHierarchy(target), activate);
                    target.SetActive(activate);
                }
                else
                {
                    logger.LogWarning("Target '{0}' state '{1}' (in hierarchy) is same as requested state", UnityBehaviour.GetHierarchy(target), activate);
                }
            }

            enabled = false;
        }
    }
}
