// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): initialization is logged, nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics initialized");
        }
    }
}
