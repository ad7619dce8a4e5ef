/*
 * Initializes the GameAnalytics SDK in Awake when this object loads.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GA_Init : MonoBehaviour
{
    void Awake()
    {
        GameAnalytics.Initialize();
    }
}
