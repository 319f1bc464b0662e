// Stand-ins for the analytics services: Umeng (Umeng.Analytics, Umeng.GA), GameAnalytics' native
// wrapper (GameAnalyticsSDK.Wrapper.GA_Wrapper) and the Facebook SDK's app events (Facebook.Unity.FB).
// Each event they would send is logged as one line "[<Service>] <what>".
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        protected static void Send(string what) => Debug.Log("[Umeng] " + what);
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Send("start " + appKey + " " + channelId);
        public static void SetLogEnabled(bool value) => Send("setLogEnabled " + value);
        public static void onPause() => Send("onPause");
        public static void onResume() => Send("onResume");
        public static void onKillProcess() => Send("onKillProcess");
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) => Send("startLevel " + level);
        public static void FinishLevel(string level) => Send("finishLevel " + level);
    }
}

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }
}

namespace GameAnalyticsSDK.Wrapper
{
    public class GA_Wrapper
    {
        static void Send(string what) => Debug.Log("[GameAnalytics] " + what);
        static string L(string s) => string.IsNullOrEmpty(s) ? "-" : s;

        // "progression <status> <p1> <p2> <p3> [score <n>] fields <count>", "-" for a missing level.
        static void Progression(GAProgressionStatus s, string p1, string p2, string p3, string score, IDictionary<string, object> fields)
            => Send($"progression {s} {L(p1)} {L(p2)} {L(p3)}{score} fields {fields?.Count ?? 0}");
        /// <summary>
        /// Only the number of custom fields is logged, not their keys or values.
        /// </summary>
        public static void AddProgressionEvent(GAProgressionStatus status, string p1, string p2, string p3, IDictionary<string, object> fields)
            => Progression(status, p1, p2, p3, "", fields);
        public static void AddProgressionEventWithScore(GAProgressionStatus status, string p1, string p2, string p3, int score, IDictionary<string, object> fields)
            => Progression(status, p1, p2, p3, " score " + score, fields);
        public static void AddDesignEvent(string eventName) => Send("design " + eventName);
        public static void AddDesignEvent(string eventName, float value) => Send("design " + eventName + " " + value.ToString(CultureInfo.InvariantCulture));
    }
}

namespace Facebook.Unity
{
    public static class AppEventName
    {
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }

    public static class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string s = "[Facebook] " + logEvent;
            if (valueToSum.HasValue) s += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
            if (parameters != null && parameters.Count > 0) s += " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log(s);
        }
    }
}
