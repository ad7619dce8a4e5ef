/*
 * Game-over window. SetWindow chooses which purchase buttons to show from the SavingScript flags.
 * The navigation buttons save data, set interstitialRequested and load a scene through the loading
 * screen, and the purchase buttons pass a product index to IAPController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Level_UI_Window_GameOver : MonoBehaviour
{
    private SavingScript savingScript;
    private LoadingScreenControlller loadingScreenControlller;

    [SerializeField] private GameObject noAdsButton;
    [SerializeField] private GameObject carrotsDoublerButton;
    [SerializeField] private GameObject otheriAPButton;
    [SerializeField] private TextMeshProUGUI text_carrotsDoublerPrice, text_otheriAPPrice;

    private void Start()
    {
        savingScript = SavingScript.instance;
        loadingScreenControlller = FindObjectOfType<LoadingScreenControlller>();
    }

    public void SetWindow()
    {
        // Once the doubler is owned (flag 1), its button is swapped for the consumable offer and
        // that price. Otherwise the doubler button shows its own price under a "2x" carrot label.
        if (savingScript.carrotDoubler_iap == 1)
        {
            carrotsDoublerButton.SetActive(false);
            otheriAPButton.SetActive(true);
            text_otheriAPPrice.text = IAPController.Instance.LocalizedPrice(true, 0);
        }
        else
        {
            carrotsDoublerButton.SetActive(true);
            otheriAPButton.SetActive(false);
            text_carrotsDoublerPrice.text = "2x<sprite=2> \n" + IAPController.Instance.LocalizedPrice(false, 1);
        }

        // The no-ads button is hidden only while removedADS is 1.
        if(savingScript.removedADS == 1)
        {
            noAdsButton.SetActive(false);
        }
        else
        {
            noAdsButton.SetActive(true);
        }
    }

    public void Restart()
    {
        savingScript.SaveAllData();
        Debug.Log("GameAnalytics.Restart");
        savingScript.interstitialRequested = true;
        // The scene index is targetLvl plus 3; for example, targetLvl 5 loads scene 8.
        loadingScreenControlller.StartLoading(savingScript.targetLvl + 3, true);
    }

    public void Home()
    {
        savingScript.SaveAllData();
        savingScript.interstitialRequested = true;
        savingScript.openMapFromIdle = false;
        // Scene 2 is the same scene the pause menu's Home button loads.
        loadingScreenControlller.StartLoading(2, true);
    }

    public void Idle()
    {
        savingScript.SaveAllData();
        savingScript.openMenuFromAnim = false;
        savingScript.interstitialRequested = true;
        loadingScreenControlller.StartLoading(1, true);
    }

    public void CarrotsDoubler()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(1);
    }

    public void OtherIAP()
    {
        IAPController.Instance.BuySomeConsumableProduct(0);
    }

    public void NoADS()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(0);
    }
}
