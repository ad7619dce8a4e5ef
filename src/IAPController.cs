/*
 * Sets up Unity IAP for three consumable coin packs and two one-time unlocks, starts purchases
 * from the UI, and applies what the store confirms. Start begins initialization once, since the
 * store controller and extension provider are static and survive later instances. A purchase call
 * only asks the store and shows a wait message. The store later calls back ProcessPurchase, which
 * closes that message, adds coins, carrots or unlock flags to SavingScript, saves, and reports the
 * purchase complete. LocalizedPrice reads store prices once initialized and falls back to
 * standardPrices before that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using I2.Loc;

public class IAPController : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Starts at -1, which matches none of the branches in RewardedFinishedCheck.
    /// </summary>
    int buyRewardID = -1;

    /// <summary>
    /// Generic product IDs. Their positions carry meaning: UI callers pass an index into these
    /// lists, and ProcessPurchase maps each index to a reward, such as index 0 to Store
    /// pack_amount_2.
    /// </summary>
    List<string> iapNamesConsumable = new List<string>() { "coin_pack_1", "coin_pack_2", "special_offer_coins_1" };
    List<string> iapNamesNonConsumable = new List<string>() { "remove_ads", "carrots_doubler" };

    /// <summary>
    /// The store-specific IDs are paired with the generic lists by index in InitializePurchasing.
    /// Each list must be at least as long as its generic list, or the loop throws.
    /// </summary>
    List<string> iapNamesConsumable_Android = new List<string>() { "coin_pack_1", "coin_pack_2", "special_offer_coins_1" };
    List<string> iapNamesNonConsumable_Android = new List<string>() { "remove_ads", "carrots_doubler" };
    List<string> iapNamesConsumable_iOS = new List<string>() { "coin_pack_1", "coin_pack_2", "special_offer_coins_1" };
    List<string> iapNamesNonConsumable_iOS = new List<string>() { "remove_ads", "carrots_doubler" };

    bool consumable = true;


    /// <summary>
    /// These are static so that a new IAPController in a later scene sees the existing connection,
    /// and Start does not initialize a second time.
    /// </summary>
    private static IStoreController m_StoreController;          //the main stores controller
    private static IExtensionProvider m_StoreExtensionProvider; //the provider for store specific functions

    /// <summary>
    /// Awake sets this, so the most recently awakened controller becomes Instance.
    /// </summary>
    private static IAPController instance = null;
    public static IAPController Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
    }

    #region VARIABLES
    bool iAPBuyingFinished;
    public List<float> standardPrices;
    SavingScript savingScript;
    object button_noads;
    #endregion
    #region MONObehavior
    private void Start()
    {
        StartCoroutine(RewardedFinishedCheck());

        //If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            //Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
        // While true, ProcessPurchase opens a RewardWindow for each granted product. Restored or
        // re-delivered purchases are shown the same way.
        userBuyed = true;

    }
    #endregion
    /// <summary>
    /// An out-of-range nr throws here, before BuyProductID's try block can catch it.
    /// </summary>
    public void BuySomeConsumableProduct(int nr)
    {
        consumable = true;
        BuyProductID(iapNamesConsumable[nr]);
    }
    public void BuySomeNonConsumableProduct(int nr)
    {
        consumable = false;
        BuyProductID(iapNamesNonConsumable[nr]);
    }

    public void InitializePurchasing()
    {
        Debug.Log("FUNCTION: InitializePurchasing");
        if (IsInitialized())
        {
            return;
        }

        // Every generic ID is registered with its Google Play and Apple IDs. For example, i = 1
        // maps coin_pack_2 to the Android and iOS entries at index 1.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for(int i = 0; i < iapNamesConsumable.Count; i++)
        {
            builder.AddProduct(iapNamesConsumable[i], ProductType.Consumable, new IDs {
                    {iapNamesConsumable_Android[i], GooglePlay.Name},
                    {iapNamesConsumable_iOS[i], AppleAppStore.Name}
            });
        }

        for (int i = 0; i < iapNamesNonConsumable.Count; i++)
        {
            builder.AddProduct(iapNamesNonConsumable[i], ProductType.NonConsumable, new IDs {
                    { iapNamesNonConsumable_Android[i], GooglePlay.Name },
                    {iapNamesNonConsumable_iOS[i], AppleAppStore.Name}
            });
        }

        // Initialization is asynchronous. The result arrives through OnInitialized or
        // OnInitializeFailed, and until then IsInitialized stays false.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // WithID gives null for an unregistered ID, which the next check turns into the
                // error message.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The purchase result comes later. ProcessPurchase closes the wait message on
                    // success, and OnPurchaseFailed replaces it with an error.
                    m_StoreController.InitiatePurchase(product);

                    MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_wait")//PURCHASING...
                        , LocalizationManager.GetTranslation("purchasing_wait_desc"), false);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                    MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_error")//PURCHASING ERROR
                        , LocalizationManager.GetTranslation("purchasing_error_desc"),true);
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");

                MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_error")//PURCHASING ERROR
                    , LocalizationManager.GetTranslation("purchasing_error_desc_2"), true);
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_error")//PURCHASING ERROR
                , LocalizationManager.GetTranslation("purchasing_error"), true);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple platforms support an explicit restore. Restored items reach ProcessPurchase
        // like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs. The static fields stay null, so later purchases show purchasing_error_desc_2 and
    /// LocalizedPrice keeps using fallback prices.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    public bool userBuyed;

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("FUNCTION: PurchaseProcessingResult" + args);

        // Closes the "purchasing" wait message opened by BuyProductID.
        MessageSystem.Instance.ExitMessage();

        // Each product is checked with its own ordinal comparison, and an unknown ID matches none
        // of them. The store still marks an unknown ID Complete and saves.
        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[0], StringComparison.Ordinal))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_2;
            if (userBuyed)
            {
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_0"),//"+  COINS",
                    LocalizationManager.GetTranslation("reward_desc_0"),//"CoinPack",
                    "iap_coin_pack_1");
            }
        }
        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[1], StringComparison.Ordinal))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_3;
            if (userBuyed)
            {
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_1"),//"+  COINS",
                    LocalizationManager.GetTranslation("reward_desc_1"),//"CoinPack",
                    "iap_coin_pack_2");

            }
        }
        if (string.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[2], StringComparison.Ordinal))
        {
            SavingScript.instance.coins += Store.Instance.pack_amount_4_coins;
            SavingScript.instance.carrots += Store.Instance.pack_amount_4_carrots;
            if (userBuyed)
            {
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_3"),//"+  COINS";
                    LocalizationManager.GetTranslation("reward_desc_3"),//CARROTS
                    "iap_special_offer_coins_1");

            }
        }
        if (string.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[0], StringComparison.Ordinal))//NO ADS IAP
        {
            SavingScript.instance.removedADS = 1;
            if (userBuyed)
            {
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_4"),//"Done!",
                    LocalizationManager.GetTranslation("reward_desc_4"),//"Adds removed",
                    "iap_remove_ads");
            }
            // The no-ads button is only hidden directly when the scene with build index 2 is
            // active.
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                Menu_LvlSelection.Instance.button_noads.SetActive(false);
            }
        }

        if (string.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[1], StringComparison.Ordinal))//carrot doubler
        {
            SavingScript.instance.carrotDoubler_iap = 1;
            if (userBuyed)
            {
                FindObjectOfType<RewardWindow>().ShowReward(LocalizationManager.GetTranslation("reward_title_5"),
                    LocalizationManager.GetTranslation("reward_desc_5"),
                    "iap_carrots_doubler");
            }
        }


        success = true;

        // Data is saved before returning Complete, because Complete tells the store it need not
        // deliver this purchase again.
        FindObjectOfType<SavingScript>().SaveAllData();

        // Indicate we have handled this purchase, we will not be informed of it again.
        return PurchaseProcessingResult.Complete;
    }
    bool success;

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("purchasing_error")//PURCHASING ERROR
             , LocalizationManager.GetTranslation("purchasing_error"), true);
    }

    /// <summary>
    /// Polls every half second for iAPBuyingFinished, clears it, and keeps running for the object's
    /// lifetime.
    /// </summary>
    IEnumerator RewardedFinishedCheck()
    {
        WaitForSeconds wait = new WaitForSeconds(.5f);

        while (true)
        {


            if (iAPBuyingFinished)
            {

                Debug.Log("IAPController: BuyingFinishedCheck");

                if (buyRewardID == 0)//HARVEST
                {
                }
                else if (buyRewardID == 1
                || buyRewardID == 2
                || buyRewardID == 3)//COST
                {
                }
                else if (buyRewardID == 4)//INCRESE PROD
                {
                }

                iAPBuyingFinished = false;

            }

            yield return wait;
        }
    }

    /// <summary>
    /// The store's localized price string is used once initialized. An unknown product ID would
    /// make WithID return null and throw here.
    /// </summary>
    public string LocalizedPrice(bool consumable, int productNumber)
    {
        if (IsInitialized())
        {
            if (consumable)
            {
                return m_StoreController.products.WithID(iapNamesConsumable[productNumber]).metadata.localizedPriceString;

            }
            else
            {

                return m_StoreController.products.WithID(iapNamesNonConsumable[productNumber]).metadata.localizedPriceString;
            }
        }
        else
        {
            // The fallback indexes standardPrices by productNumber for both kinds of product; for
            // example, an entry of 1.99 gives "$ 1.99".
            return "$ " + standardPrices[productNumber].ToString();
        }
    }
}
