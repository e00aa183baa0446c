// Stand-in for the analytics service the game reports to (absent here): each event is logged and kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    /// <summary>An event: its name and parameters.</summary>
    public sealed class AnalyticsEvent
    {
        public string Name;
        public Dictionary<string, object> Parameters;
    }

    public static class AnalyticsService
    {
        /// <summary>Stand-in only: the events logged so far in this process, oldest first.</summary>
        public static readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

        public static void LogEvent(string name, Dictionary<string, object> parameters)
        {
            Events.Add(new AnalyticsEvent { Name = name, Parameters = parameters });
            Debug.Log("Analytics: " + name + " " + MiniJSON.Json.Serialize(parameters));
        }
    }
}
