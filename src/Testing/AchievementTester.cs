/*
 * Drives the achievement functions by hand, from an on-screen panel or from Inspector flags. Start
 * launches a coroutine that waits a frame, takes the service from the service locator and polls
 * for its client up to five times, one second apart. If either is missing, the coroutine disables
 * the component. Buttons and Inspector checkboxes only raise test flags; Update runs each raised
 * flag once through testAction, which clears the flag and queues a refresh of the cached
 * achievement list. Each action goes either to the scene AchievementManager or straight to the
 * service, as chosen by useAchievementManager, and OnGUI draws the panel only once setup has
 * succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GALTARIO.Common.Service;
using GALTARIO.Common.Service.Achievement;
using GALTARIO.Game.Service;
using GALTARIO.Util;

namespace Testing
{
    /// <summary>
    /// Testing helper to check the functions of the Achievements service.
    /// </summary>
    public class AchievementTester : MonoBehaviour
    {
        private static readonly GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        [Header("Config")]
        public bool showGUI;
        /// <summary>
        /// When true, every action, the list load and the detail lookup go through the
        /// AchievementManager instead of the service.
        /// </summary>
        public bool useAchievementManager;

        /// <summary>
        /// Setting any of these in the Inspector, or pressing the matching panel button, runs that
        /// action once on the next Update and then clears the flag.
        /// </summary>
        [Header("Test Functions")]
        public bool testShowUI;
        public bool testSetProgress;
        public bool testIncrement;
        public bool testReveal;
        public bool testUnlock;
        /// <summary>
        /// Pending-refresh flag: set at startup and after every action, consumed by refresh from
        /// Update or OnGUI.
        /// </summary>
        public bool resfreshData;

        [Header("Test data")]
        public string curAchivementId = "galtario_kill_bots_1";
        public int curIncrement = 1;
        public float curProgress = 1;

        [Header("Live data")]
        public int achivementCount;
        /// <summary>
        /// Last status line, shown at the bottom of the panel and written to the log by most steps.
        /// </summary>
        public string lastOpStatus;

        private IAchievementService achievementService;
        private AchievementClient achievementClient;
        /// <summary>
        /// Loaded once while null and kept afterwards; set back to null when empty so that the next
        /// refresh loads it again.
        /// </summary>
        private List<IAchievement> achievementList;
        /// <summary>
        /// Copy of showGUI taken only after the client is found, so the panel never draws before
        /// setup and later Inspector changes to showGUI have no effect.
        /// </summary>
        private bool realShowGUI;

        private void Start()
        {
            logger.Log("AchievementTester Start showGUI={0}", showGUI);
            StartCoroutine(delayedStart());
        }

        private IEnumerator delayedStart()
        {
            // Waits one frame so the service lookup happens after the first frame instead of
            // inside Start.
            yield return null;

            achievementService = GALTARIO.Common.Service.ServiceLocator.Achievements;

            if (achievementService == null)
            {
                lastOpStatus = "AchievementService not installed";
                logger.LogWarning(lastOpStatus);
                // Disabling the component stops Update and OnGUI, so no action can run without a
                // service.
                enabled = false;
                yield break;
            }

            int counter = 0;
            while (true)
            {
                // Requires the installed service to be the concrete AchievementService; any other
                // implementation makes the cast throw and ends the coroutine.
                achievementClient = ((AchievementService) achievementService).GetAchievementClient();
                if (achievementClient == null)
                {
                    lastOpStatus = string.Format("IAchievementClient not available counter={0}", counter);
                    logger.LogWarning(lastOpStatus);
                    // counter counts failed tries: the fifth failure (counter reaches 5) disables
                    // the component after four one-second waits, so setup gives up after about
                    // four seconds.
                    if (++counter >= 5)
                    {
                        enabled = false;
                        yield break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(1f);
                    }
                }
                else
                {
                    lastOpStatus = string.Format("IAchievementClient FOUND");
                    logger.LogWarning(lastOpStatus);
                    break;
                }
            }

            // Queues the first list load and only then lets the panel draw.
            resfreshData = true;
            realShowGUI = showGUI;
            logger.Log("AchievementTester Started OK realShowGUI={0}", realShowGUI);

            // Calls Update directly so that Inspector flags already set and the queued refresh run
            // in this frame rather than on the next Update.
            Update();
        }

        private void OnGUI()
        {
            if(realShowGUI)
            {
                // Refreshes before drawing so that a list or id changed by an action shows in the
                // same GUI pass.
                if(resfreshData) { refresh(); }
                onGUI();
            }
        }

        private void Update()
        {
            // Flags are checked in a fixed order, so several raised in one frame run as ShowUI,
            // SetProgress, Increment, Reveal, then Unlock.
            if(testShowUI)
            {
                testAction("testShowUI", ref testShowUI, testShowUIAction);
            }

            if(testSetProgress)
            {
                testAction("testSetProgress", ref testSetProgress, testSetProgressAction);
            }

            if(testIncrement)
            {
                testAction("testIncrement", ref testIncrement, testIncrementAction);
            }

            if(testReveal)
            {
                testAction("testReveal", ref testReveal, testRevealAction);
            }

            if(testUnlock)
            {
                testAction("testUnlock", ref testUnlock, testUnlockAction);
            }

            // Picks up the refresh queued by any action above in the same frame.
            if(resfreshData) { refresh(); }
        }

        private void refresh()
        {
            // Cleared first, so a lookup that throws is not retried every frame until another
            // action queues it again.
            resfreshData = false;

            if(achievementClient != null)
            {
                // The list is fetched only while null; a loaded list is reused, so later refreshes
                // only re-read its count and default id.
                if(achievementList == null)
                {
                    if(useAchievementManager)
                    {
                        achievementList = GALTARIO.Game.Scene.AchievementManager.GetAchievements();
                    }
                    else
                    {
                        achievementList = achievementService.GetAchievements();
                    }
                }

                // An empty result is treated like none: the count shows 0 and the list is dropped
                // so the next refresh fetches again.
                if(achievementList == null || achievementList.Count == 0)
                {
                    achivementCount = 0;
                    achievementList = null;
                }
                else
                {
                    achivementCount = achievementList.Count;

                    if(String.IsNullOrEmpty(curAchivementId))
                    {
                        curAchivementId = achievementList[0].id;
                    }
                }
            }
            else if (achivementCount > 0)
            {
                // Runs only without a client and with a nonzero count, so the status is set once
                // and the count of 0 then keeps it from repeating.
                lastOpStatus = "IAchievementClient not available";
                achivementCount = 0;
            }
        }

        private delegate void actionDelegate();

        /// <summary>
        /// Common wrapper for every action. It records and logs the name, clears the caller's flag
        /// through ref and queues a refresh before running the action, so an action that throws is
        /// still not repeated on the next frame.
        /// </summary>
        private void testAction(string actionName, ref bool actionFlag, actionDelegate actionFunction)
        {
            lastOpStatus = String.Format("EXECUTE {0}", actionName);
            logger.Log(lastOpStatus);
            actionFlag = false;
            resfreshData = true;
            actionFunction();
        }

        private void testShowUIAction()
        {
            // Every action uses the same dispatch: the scene AchievementManager when
            // useAchievementManager is set, otherwise the service itself. The status is written
            // only after the call returns.
            if (useAchievementManager)
            {
                GALTARIO.Game.Scene.AchievementManager.ShowUI();
            }
            else
            {
                achievementService.ShowUI();
            }

            lastOpStatus = "ShowUI DONE";
        }

        private void testSetProgressAction()
        {
            if (useAchievementManager)
            {
                GALTARIO.Game.Scene.AchievementManager.SetProgress(curAchivementId, curProgress);
            }
            else
            {
                achievementService.SetProgress(curAchivementId, curProgress);
            }

            // The status includes the value sent; the default progress gives "SetProgress DONE 1".
            lastOpStatus = "SetProgress DONE " + curProgress;
            logger.Log(lastOpStatus);
        }

        private void testIncrementAction()
        {
            if (useAchievementManager)
            {
                GALTARIO.Game.Scene.AchievementManager.Increment(curAchivementId, curIncrement);
            }
            else
            {
                achievementService.Increment(curAchivementId, curIncrement);
            }

            lastOpStatus = "Increment DONE " + curIncrement;
            logger.Log(lastOpStatus);
        }

        private void testRevealAction()
        {
            if (useAchievementManager)
            {
                GALTARIO.Game.Scene.AchievementManager.Reveal(curAchivementId);
            }
            else
            {
                achievementService.Reveal(curAchivementId);
            }
            lastOpStatus = "Reveal DONE";
        }

        private void testUnlockAction()
        {
            if (useAchievementManager)
            {
                GALTARIO.Game.Scene.AchievementManager.Unlock(curAchivementId);
            }
            else
            {
                achievementService.Unlock(curAchivementId);
            }
            lastOpStatus = "Unlock DONE";
        }

        /// <summary>
        /// Lays out a row 60 pixels from the top: a 20-pixel spacer, a 220-pixel column of inputs
        /// and buttons, and a grid of achievement buttons two per row. The selected achievement's
        /// details and the last status sit below the row.
        /// </summary>
        private void onGUI()
        {
            GUILayout.Space(60);
            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical(GUILayout.Width(20));
            GUILayout.Label(" ");
            GUILayout.EndVertical();


            GUILayout.BeginVertical(GUILayout.Width(220));
            curAchivementId = GUILayout.TextField(curAchivementId, GUILayout.Width(200));

            GUILayout.Space(10);
            GUILayout.BeginHorizontal();
            string progressText = GUILayout.TextField(curProgress.ToString(), GUILayout.Width(80));
            // A value that fails to parse, such as an emptied field or "abc", snaps back to 1 on
            // the same frame, so the field can't stay blank while typing.
            if (!float.TryParse(progressText, out curProgress))
            {
                curProgress = 1;
            }
            GUILayout.Label("  Progress");

            GUILayout.Space(10);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            string incrementText = GUILayout.TextField(curIncrement.ToString(), GUILayout.Width(80));
            // Same rule for the increment: a non-integer such as "2.5" becomes 1.
            if (!int.TryParse(incrementText, out curIncrement))
            {
                curIncrement = 1;
            }
            GUILayout.Label("  Increment");
            GUILayout.EndHorizontal();

            GUILayout.Space(10);
            // Buttons only raise the flag; the action itself runs in the next Update, outside the
            // GUI event.
            if(GUILayout.Button(" - - - ShowUI - - - "))
            {
                testShowUI = true;
            }

            GUILayout.Space(10);
            if(GUILayout.Button(" - - - SetProgress - - - "))
            {
                testSetProgress = true;
            }

            GUILayout.Space(10);
            if(GUILayout.Button(" - - - Increment - - - "))
            {
                testIncrement = true;
            }

            GUILayout.Space(10);
            if(GUILayout.Button(" - - - Reveal - - - "))
            {
                testReveal = true;
            }

            GUILayout.Space(10);
            if(GUILayout.Button(" - - - Unlock - - - "))
            {
                testUnlock = true;
            }

            GUILayout.EndVertical();

            GUILayout.Space(10);
            if (achievementList != null)
            {
                GUILayout.BeginVertical();
                bool odd = false;
                // Two buttons per row: even indices open a row and odd ones close it, and odd
                // marks a row still open. With five achievements the last row holds one button and
                // is closed after the loop.
                for (int i = 0; i < achievementList.Count; i++)
                {
                    if(i % 2 == 0)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(10);
                        odd = true;
                    }

                    IAchievement achievement = achievementList[i];
                    // The button shows the id without its "galtario_" prefix, while a click selects the
                    // full id.
                    if(GUILayout.Button(achievement.id.Replace("galtario_", string.Empty), GUILayout.Width(180)))
                    {
                        curAchivementId = achievement.id;
                    }

                    if(i % 2 == 1)
                    {
                        GUILayout.EndHorizontal();
                        GUILayout.Space(10);
                        odd = false;
                    }
                }

                if(odd)
                {
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();
            }

            GUILayout.EndHorizontal();

            if (!string.IsNullOrEmpty(curAchivementId))
            {
                // Details are looked up only once a list has loaded; otherwise the label reads
                // NULL, as it also does whenever the lookup returns null.
                IAchievement achievement = achievementList == null ? null :
                    useAchievementManager ? GALTARIO.Game.Scene.AchievementManager.Instance.GetAchievement(curAchivementId)
                        : achievementService.GetAchievement(curAchivementId);

                GUILayout.Label(achievement == null ? "NULL" : achievement.ToString());
            }

            GUILayout.Label(lastOpStatus);
        }
    }
}
