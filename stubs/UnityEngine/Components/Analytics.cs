// Stand-in for Unity's UnityEngine.Analytics.Analytics: logs each custom event and keeps the last ones for the tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok }

    public static class Analytics {
        // The last events sent (oldest first, at most 100); emptied when the world is reset.
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();

        static Analytics() { EngineHost.WorldReset += Events.Clear; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Debug.Log("Analytics " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
            Events.Add((customEventName, eventData));
            if (Events.Count > 100) Events.RemoveAt(0);
            return AnalyticsResult.Ok;
        }
    }
}
