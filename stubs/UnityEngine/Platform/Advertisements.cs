// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): an ad is always ready and finishes on the next frame.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }

        public static void Initialize(string appId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Advertisement: initialized for " + appId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized && !isShowing;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Action<ShowResult> callback = options == null ? null : options.resultCallback;
            if (!IsReady(placementId))
            {
                Debug.LogWarning("Advertisement: not ready to show");
                if (callback != null) callback(ShowResult.Failed);
                return;
            }
            isShowing = true;
            Debug.Log("Advertisement: showing " + (placementId ?? "the default placement"));
            // Unity Ads plays a real ad that can end as Skipped or Failed, and readiness depends
            // on the placement; here the placement is ignored and the callback always gets
            // Finished on a later frame.
            Host.Post(() =>
            {
                isShowing = false;
                Debug.Log("Advertisement: finished");
                if (callback != null) callback(ShowResult.Finished);
            });
        }
    }
}
