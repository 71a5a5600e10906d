// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): the component of its prefab; the calls print.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    /// <summary>
    /// Every call here only prints and nothing is queued or sent, unlike the GameAnalytics SDK,
    /// which sends these events to its servers.
    /// </summary>
    public class GameAnalytics : MonoBehaviour
    {
        public static void Initialize()
        {
            Console.WriteLine("[gameanalytics] initialise");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Console.WriteLine("[gameanalytics] progression " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Console.WriteLine("[gameanalytics] progression " + progressionStatus + " " + progression01 + " score " + score);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[gameanalytics] design " + eventName + " " + eventValue);
        }
    }
}
