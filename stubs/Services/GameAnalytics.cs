// Stand-in for the GameAnalytics SDK: every event asked for is recorded as a string in
// GameAnalytics.Events. No network.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public class GA_Error
    {
        public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }
    }

    public class GA_Progression
    {
        public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
    }

    public static class GameAnalytics
    {
        public static List<string> Events = new List<string>();

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Events.Add("business:" + string.Join("|", currency, amount.ToString(CultureInfo.InvariantCulture), itemType, itemId, cartType, receipt, signature));
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Events.Add("design:" + eventName + "|" + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message)
        {
            Events.Add("error:" + severity + "|" + message);
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Events.Add("progression:" + string.Join("|", progressionStatus.ToString(), progression01, progression02, progression03, score.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The dimension is dropped in this stub, while the SDK attaches it to the events that
        /// follow.
        /// </summary>
        public static void SetCustomDimension01(string customDimension)
        {
        }

        public static void Reset()
        {
            Events.Clear();
        }
    }
}
