// Stand-in for the GameAnalytics SDK: design events are logged once it is initialized.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static bool initialized;

        public static void Initialize() { initialized = true; }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            if (initialized) Debug.Log("Analytics " + eventName + " " + eventValue);
        }
    }
}
