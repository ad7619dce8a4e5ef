// Stand-in for the two ad networks (Google AdMob, Unity Ads) that ADSController switches between: plain .NET, no SDK.
using System;
using UnityEngine;

namespace AdsStandIn
{
    /// <summary>
    /// One ad network. A rewarded video is ready once loaded, is used up when shown and reports
    /// itself watched to the end; an interstitial is only logged.
    /// </summary>
    public class AdNetwork
    {
        public string Name { get; private set; }
        public bool IsRewardedLoaded { get; private set; }

        public AdNetwork(string name)
        {
            Name = name;
        }

        public void LoadRewarded()
        {
            IsRewardedLoaded = true;
            Debug.Log(Name + ": rewarded video loaded");
        }

        public void ShowRewarded(Action<bool> onClosed)
        {
            bool watched = IsRewardedLoaded;
            IsRewardedLoaded = false;
            Debug.Log(Name + (watched ? ": rewarded video shown, watched to the end" : ": no rewarded video loaded"));
            onClosed(watched);
        }

        public void ShowInterstitial()
        {
            Debug.Log(Name + ": interstitial shown");
        }
    }
}
