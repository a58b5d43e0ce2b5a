// Stand-in for Unity's UnityEngine.Analytics (no engine here): events are printed to the console
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(",", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Console.WriteLine("Analytics: " + customEventName + " {" + data + "}");
            // Nothing is sent, and every event gives Ok.
            return AnalyticsResult.Ok;
        }
    }
}
