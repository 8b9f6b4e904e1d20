// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): progression events are logged to the console
// and kept in Events, e.g. "Start:Level 1".
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            string e = progressionStatus + ":" + progression01;
            Events.Add(e);
            Console.WriteLine("GameAnalytics: " + e);
        }
    }
}
