/*
 * Drives the in-game store panel. It is shown and hidden through a CanvasGroup and an Animator
 * rather than by deactivating the object. Start hides the panel, writes the pack amount texts and
 * starts two coroutines: one blinks the special-offer title and one polls for a loaded rewarded
 * ad. ShowStore flags the current UI singleton, fills prices from IAPController and resets the ad
 * buttons; HideStore reverses the flag, plays the hide animation, hides the panel 0.8 s later and
 * raises exitStoreEvent. BuyPack sends packs 0 and 1 to rewarded ads and packs 2 to 5 to in-app
 * purchases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    // Singleton instance
    private static Store instance = null;
    public static Store Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Assigned in Start, so BuyPack and the ad polling rely on Start having run.
    /// </summary>
    private ADSController adsController;

    [SerializeField]
    private TextMeshProUGUI text_amount_0;
    [SerializeField]
    private TextMeshProUGUI text_amount_1;
    [SerializeField]
    private TextMeshProUGUI text_amount_2;
    [SerializeField]
    private TextMeshProUGUI text_amount_3;
    [SerializeField]
    private TextMeshProUGUI text_amount_4_0;
    [SerializeField]
    private TextMeshProUGUI text_amount_4_1;
    [SerializeField]
    private TextMeshProUGUI text_price_pack_2;
    [SerializeField]
    private TextMeshProUGUI text_price_pack_3;
    [SerializeField]
    private TextMeshProUGUI text_price_noADS;
    [SerializeField]
    private TextMeshProUGUI text_price_special;
    [SerializeField]
    private TextMeshProUGUI text_percentOff;
    [SerializeField]
    private TextMeshProUGUI text_specialOfferTitle;

    private CanvasGroup canvasGroup;
    private Animator animator;
    
    public delegate void Delegate();
    /// <summary>
    /// Static, so handlers stay subscribed independent of which Store instance is current;
    /// HideStore raises it.
    /// </summary>
    public static event Delegate exitStoreEvent;

    // Store Pack Amounts
    public int pack_amount_0;
    public int pack_amount_1;
    public int pack_amount_2;
    public int pack_amount_3;
    public int pack_amount_4_coins;
    public int pack_amount_4_carrots;

    [SerializeField]
    private Button adButton;
    [SerializeField]
    private Button adButton2;
    [SerializeField]
    private GameObject img_ad;
    [SerializeField]
    private GameObject img_dots;
    [SerializeField]
    private GameObject img_ad_2;
    [SerializeField]
    private GameObject img_dots_2;
    [SerializeField]
    private GameObject pack_remove_ads;

    private void Awake()
    {
        // Set without a duplicate check: the most recently woken Store becomes the instance.
        instance = this;

        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        adsController = ADSController.Instance;

        // The panel starts invisible and non-blocking until ShowStore is called.
        UnactivePanel();

        SetTextsOnStart();

        StartCoroutine(BlinkTitle());
        StartCoroutine(ADButtonVisibility());
    }

    public void ShowStore()
    {
        // Only one screen is flagged: when Menu_LvlSelection exists, Idle_UI is not touched.
        if (Menu_LvlSelection.Instance != null)
        {
            Menu_LvlSelection.Instance.storeWindowShowed = true;
        }
        else if (Idle_UI.Instance != null)
        {
            Idle_UI.Instance.storeWindowShowed = true;
        }
        

        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        // These indexes match what BuyPack passes to IAPController: (true, 0) for case 2, (true,
        // 1) for case 3, (false, 0) for case 4 and (true, 2) for case 5.
        text_price_pack_2.text = IAPController.Instance.LocalizedPrice(true, 0);
        text_price_pack_3.text = IAPController.Instance.LocalizedPrice(true, 1);
        text_price_noADS.text = IAPController.Instance.LocalizedPrice(false, 0); // false Para PACK Sin adsActivated
        text_price_special.text = IAPController.Instance.LocalizedPrice(true, 2);

        animator.Play("StoreShow");

        // Restablecemos las compras de Ads, por si cerramos el store antes de visionar el anuncio
        CancelInvoke();
        // CancelInvoke above also drops a pending UnactivePanel from a HideStore less than 0.8 s
        // earlier, so reopening quickly keeps the panel visible. The ad buttons are enabled here,
        // and the polling at once turns them off again while no ad is loaded.
        adButton.interactable = true;
        adButton2.interactable = true;
        img_ad.SetActive(true);
        img_dots.SetActive(false);
        img_ad_2.SetActive(true);
        img_dots_2.SetActive(false);
        // A poll started earlier may still be running next to this one; both write the same button
        // states.
        StartCoroutine(ADButtonVisibility());

        // Once hidden here, the remove-ads pack is not reactivated anywhere in this class.
        if(SavingScript.instance.removedADS == 1)
        {
            pack_remove_ads.SetActive(false);
        }
    }

    public void HideStore()
    {
        if (Menu_LvlSelection.Instance != null)
        {
            Menu_LvlSelection.Instance.storeWindowShowed = false;
        }
        else if (Idle_UI.Instance != null)
        {
            Idle_UI.Instance.storeWindowShowed = false;
        }


        animator.Play("StoreHide");
        // Invoke looks the method up by name, so renaming UnactivePanel breaks this call. The
        // delay keeps the panel drawn while StoreHide plays, and ShowStore's CancelInvoke drops
        // it.
        Invoke("UnactivePanel", 0.8f);
        // The null check keeps the call from throwing when no handler is subscribed.
        if(exitStoreEvent != null)
        {
            exitStoreEvent();
        }
    }


    /// <summary>
    /// Hides by alpha and turns off raycast blocking, so the invisible panel no longer takes
    /// clicks. The GameObject stays active, so the coroutines keep running.
    /// </summary>
    private void UnactivePanel()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Amounts are read once at Start. Example: pack_amount_0 = 500 gives "&lt;sprite=0&gt; 500";
    /// later changes to the fields do not show.
    /// </summary>
    private void SetTextsOnStart()
    {
        text_specialOfferTitle.text = I2.Loc.LocalizationManager.GetTranslation("Special offer");
        text_percentOff.text = "-60%";

        text_amount_0.text = "<sprite=0> " + pack_amount_0.ToString();
        text_amount_1.text = "<sprite=2> " + pack_amount_1.ToString();
        text_amount_2.text = "<sprite=0> " + pack_amount_2.ToString();
        text_amount_3.text = "<sprite=0> " + pack_amount_3.ToString();
        text_amount_4_0.text = "<sprite=0> " + pack_amount_4_coins.ToString();
        text_amount_4_1.text = "<sprite=2> " + pack_amount_4_carrots.ToString();
    }

    /// <summary>
    /// Any number outside 0 to 5 is ignored.
    /// </summary>
    public void BuyPack(int _packNumber)
    {
        switch (_packNumber)
        {
            case 0:
                adsController.ShowRewardedVideo("rewarded_coins_pack");
                break;
            case 1:
                adsController.ShowRewardedVideo("rewarded_carrots_pack");
                break;
            case 2:
                IAPController.Instance.BuySomeConsumableProduct(0);
                break;
            case 3:
                IAPController.Instance.BuySomeConsumableProduct(1);
                break;
            case 4:
                IAPController.Instance.BuySomeNonConsumableProduct(0);
                break;
            case 5:
                IAPController.Instance.BuySomeConsumableProduct(2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Polls every 0.5 s until any rewarded ad is loaded, then enables the buttons and stops
    /// polling until ShowStore starts it again.
    /// </summary>
    private IEnumerator ADButtonVisibility()
    {
        // The wait object is built once and reused on every pass instead of being allocated each
        // loop.
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (true)
        {
            // Until an ad loads, the buttons are disabled every 0.5 s and the dots image replaces
            // the ad icon.
            if (adsController.IsAnyRewardedLoaded())
            {
                adButton.interactable = true;
                adButton2.interactable = true;
                img_ad.SetActive(true);
                img_dots.SetActive(false);
                img_ad_2.SetActive(true);
                img_dots_2.SetActive(false);
                break;
            }
            else
            {
                adButton.interactable = false;
                adButton2.interactable = false;
                img_ad.SetActive(false);
                img_dots.SetActive(true);
                img_ad_2.SetActive(false);
                img_dots_2.SetActive(true);
            }
            yield return wait;
        }
    }

    /// <summary>
    /// 0.6 s hidden, then 0.6 s shown: a 1.2 s cycle that runs for the Store's whole lifetime.
    /// </summary>
    private IEnumerator BlinkTitle()
    {
        WaitForSeconds wait = new WaitForSeconds(.6f);
        while (true)
        {
            text_specialOfferTitle.gameObject.SetActive(false);
            yield return wait;
            text_specialOfferTitle.gameObject.SetActive(true);
            yield return wait;
        }
    }

}
