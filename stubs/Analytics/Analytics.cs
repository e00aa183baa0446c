// Stand-in for the analytics service the game reports to (absent here): each event is logged.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsService
    {
        public static void LogEvent(string name, Dictionary<string, object> parameters)
        {
            Debug.Log("Analytics: " + name + " " + MiniJSON.Json.Serialize(parameters));
        }
    }
}
