// Stand-in for the GameAnalytics SDK: design events are recorded and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            events.Add(eventName);
            Debug.Log("GameAnalytics design event " + eventName + " " + eventValue);
        }
    }
}
