// Stand-in for the GameAnalytics SDK: the GameAnalytics component and its static event calls, kept in Events and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    // The older SDK's nested enums, numbered as the top-level ones in GAEnums.cs.
    public static class GA_Error
    {
        public enum GAErrorSeverity { GAErrorSeverityDebug = 1, GAErrorSeverityInfo = 2, GAErrorSeverityWarning = 3, GAErrorSeverityError = 4, GAErrorSeverityCritical = 5 }
    }

    public static class GA_Progression
    {
        public enum GAProgressionStatus { GAProgressionStatusStart = 1, GAProgressionStatusComplete = 2, GAProgressionStatusFail = 3 }
    }

    /// <summary>
    /// Awake does no setup, unlike the SDK, whose component initializes itself from its settings;
    /// no event is sent to GameAnalytics' servers.
    /// </summary>
    public class GameAnalytics : MonoBehaviour
    {
        // every event sent, oldest first: "Error:Warning:message", "Design:name[:value]", "Business:...", "Progression:Start:id"
        public static readonly List<string> Events = new List<string>();

        void Awake()
        {
            Debug.Log("GameAnalytics: started");
        }

        private static void Record(string e)
        {
            Events.Add(e);
            Debug.Log("GameAnalytics: " + e);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message) { Record("Error:" + severity + ":" + message); }
        public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message) { NewErrorEvent((GAErrorSeverity)severity, message); }

        public static void NewDesignEvent(string eventName) { Record("Design:" + eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Record("Design:" + eventName + ":" + eventValue); }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression) { Record("Progression:" + status + ":" + progression); }
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression) { NewProgressionEvent((GAProgressionStatus)status, progression); }

        /// <summary>
        /// receipt and signature are dropped, while the SDK sends them on for receipt validation.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature = null)
        {
            Record("Business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
        }
    }
}

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {
        public static void NewEvent(string eventName) { GameAnalytics.NewDesignEvent(eventName); }
        public static void NewEvent(string eventName, float eventValue) { GameAnalytics.NewDesignEvent(eventName, eventValue); }
    }
}
