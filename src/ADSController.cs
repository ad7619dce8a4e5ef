using UnityEngine;
using AdsStandIn;

/// <summary>
/// Ad hub: one active network (AdMob at first, or Unity Ads) for rewarded videos and interstitials.
/// Persistent; the first instance wins and later ones destroy themselves.
/// </summary>
public class ADSController : MonoBehaviour
{
    private static ADSController instance = null;
    public static ADSController Instance
    {
        get
        {
            return instance;
        }
    }

    private AdNetwork admob = new AdNetwork("AdMob");
    private AdNetwork unityAds = new AdNetwork("UnityAds");
    private AdNetwork activeNetwork;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        activeNetwork = admob;
        admob.LoadRewarded();
        unityAds.LoadRewarded();
    }

    public void SetManuallyAdmobActive()
    {
        activeNetwork = admob;
        Debug.Log("ADSController: AdMob active");
    }

    public void SetManuallyUnityADSActive()
    {
        activeNetwork = unityAds;
        Debug.Log("ADSController: Unity Ads active");
    }

    public bool IsAnyRewardedLoaded()
    {
        return admob.IsRewardedLoaded || unityAds.IsRewardedLoaded;
    }

    /// <summary>
    /// Plays the active network's video, or the other one's when only that one is loaded. The
    /// reward for the placement is given once the video was watched to the end, then data is saved.
    /// </summary>
    public void ShowRewardedVideo(string _placement)
    {
        AdNetwork network = activeNetwork;
        if (!network.IsRewardedLoaded)
        {
            network = (network == admob) ? unityAds : admob;
        }

        network.ShowRewarded((bool watched) =>
        {
            if (watched)
            {
                GiveReward(_placement);
            }
        });
        network.LoadRewarded();
    }

    private void GiveReward(string _placement)
    {
        SavingScript savingScript = SavingScript.instance;
        switch (_placement)
        {
            case "rewarded_revive":
                Level_UI_Window_Revive.Instance.ReviveByAD();
                break;
            case "rewarded_coins_pack":
                savingScript.coins += Store.Instance.pack_amount_0;
                break;
            case "rewarded_carrots_pack":
                savingScript.carrots += Store.Instance.pack_amount_1;
                break;
        }
        savingScript.SaveAllData();
    }

    public void ShowInterstitial()
    {
        activeNetwork.ShowInterstitial();
    }
}
