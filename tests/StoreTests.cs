/*
 * Checks the store window, rewarded and interstitial ads, and in-app purchases by booting scenes
 * with a temp prefs file and sending UI commands through Session.Execute. PaidStore is handed to
 * IAPController.OnInitialized so purchases go through a controller that records each requested
 * product and completes it only when the test calls Pay. Without it the tests see the
 * not-initialized path. xUnit builds a new StoreTests for each test, so log, prefs and Dispose
 * belong to one test. Results are read both from SavingScript.instance and from the prefs file
 * text, to check that values were saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdsStandIn;
using EngineHost;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : IDisposable
{
    // A paid store, here only: it lists the five products with its own prices and bills a purchase
    // when the test says the player paid.
    class PaidStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// Product ids in the order purchases were started. The paid-pack test clears it after each
        /// Pay.
        /// </summary>
        public readonly List<string> asked = new List<string>();
        /// <summary>
        /// Only the latest started purchase is held. Pay hands it to ProcessPurchase and clears it.
        /// </summary>
        Product pending;
        public ProductCollection products { get; private set; }

        public PaidStore()
        {
            string[] ids = { "coin_pack_1", "coin_pack_2", "special_offer_coins_1", "remove_ads", "carrots_doubler" };
            // The first three products are Consumable and the last two NonConsumable. Each price
            // is "EUR i.49", so remove_ads at index 3 shows "EUR 3.49" and the special offer at
            // index 2 shows "EUR 2.49".
            products = new ProductCollection(ids.Select((id, i) => new Product(new ProductDefinition(id, id,
                i < 3 ? ProductType.Consumable : ProductType.NonConsumable), new ProductMetadata("EUR " + i + ".49"), true)));
        }

        public void InitiatePurchase(Product product)
        {
            asked.Add(product.definition.id);
            pending = product;
        }

        public PurchaseProcessingResult Pay()
        {
            Product p = pending;
            pending = null;
            // Calls the controller's ProcessPurchase directly, in place of a store confirming
            // payment.
            return IAPController.Instance.ProcessPurchase(new PurchaseEventArgs(p));
        }

        /// <summary>
        /// No store extensions: every request returns default.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }

    readonly StringWriter log = new StringWriter();
    string prefs;

    // The store controller is static in IAPController: drop the paid one so other tests see the unpaid stand-in.
    public void Dispose()
    {
        // Instance is null if the test never got through a boot.
        if (IAPController.Instance != null) IAPController.Instance.OnInitialized(null, null);
        if (prefs != null) File.Delete(prefs);
    }

    void Boot(int scene, string saved)
    {
        // One temp file per test instance, reused and overwritten by each boot in a loop.
        prefs = prefs ?? Path.GetTempFileName();
        File.WriteAllText(prefs, saved);
        Session.Boot(scene, prefs);
        // Set after Session.Boot, so log holds only output from after the boot.
        Host.Log = log;
    }

    PaidStore Paid()
    {
        PaidStore store = new PaidStore();
        IAPController.Instance.OnInitialized(store, store);
        return store;
    }

    static string Screen() { return Session.Execute("show"); }
    static string Text(string name) { return GameObject.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text; }
    static float Alpha(string name) { return GameObject.Find(name).GetComponent<CanvasGroup>().alpha; }

    [Fact]
    public void StoreShowsFallbackPricesAndPacksBlinksAndRefreshesCoinsOnClose()
    {
        // Runs the same checks from scene 2 and scene 1. Each scene's own window keeps the
        // storeWindowShowed flag and its own coin text.
        foreach (int scene in new[] { 2, 1 })
        {
            Boot(scene, "coins=i:40\n");
            Session.Execute("send Store ShowStore");
            string s = Screen();
            Assert.Contains("window Store: shown", s);
            foreach (string line in new[] { "price_pack_2: $ 0.99", "price_pack_3: $ 2.99", "price_special: $ 1.99",
                "amount_0: <sprite=0> 50", "amount_1: <sprite=2> 20", "amount_4_1: <sprite=2> 100", "percentOff: -60%" })
                Assert.Contains("Text_Store_" + line, s);
            Assert.True(scene == 2 ? Menu_LvlSelection.Instance.storeWindowShowed : Idle_UI.Instance.storeWindowShowed);
            // The special offer title appears between 0.5 s and 1.1 s after the store opens.
            Host.Run(0.5f);
            Assert.DoesNotContain("specialOfferTitle", Screen());
            Host.Run(0.6f);
            Assert.Contains("Text_Store_specialOfferTitle: Special offer", Screen());

            // Coins changed while the store is open show up when it hides. The store starts at
            // full alpha and reaches 0 within 0.8 s.
            SavingScript.instance.coins = 123;
            Session.Execute("send Store HideStore");
            Assert.Equal("123 <sprite=0>", Text(scene == 2 ? "Text_MapCoins" : "Text_Coins"));
            Assert.Equal(1f, Alpha("Store"));
            Host.Run(0.8f);
            Assert.Equal(0f, Alpha("Store"));
        }
    }

    [Fact]
    public void AdPacksCreditOnlyTheirPlacementThroughTheChosenNetwork()
    {
        Boot(2, "coins=i:10\ncarrots=i:3\n");
        // Pack 0 is a rewarded ad worth 50 coins (10 to 60), through AdMob by default. After
        // SetUnityADSActive, pack 1 gives 20 carrots (3 to 23) through UnityAds.
        Session.Execute("send Store BuyPack 0");
        Assert.Equal(60, SavingScript.instance.coins);
        Assert.Equal(3, SavingScript.instance.carrots);
        Assert.Contains("AdMob: rewarded video shown", log.ToString());
        Session.Execute("send DebugFunctions SetUnityADSActive");
        Session.Execute("send Store BuyPack 1");
        Assert.Equal(60, SavingScript.instance.coins);
        Assert.Equal(23, SavingScript.instance.carrots);
        Assert.Contains("UnityAds: rewarded video shown", log.ToString());
        Assert.Contains("coins=i:60", File.ReadAllText(prefs));
        Assert.Contains("carrots=i:23", File.ReadAllText(prefs));
        // Pack 9 matches no pack: coins stay the same and no message appears.
        Session.Execute("send Store BuyPack 9");
        Assert.Equal(60, SavingScript.instance.coins);
        Assert.Equal(0f, Alpha("MessageSystem"));
    }

    [Fact]
    public void AdButtonsWaitForALoadedVideoAndNoVideoGivesNothing()
    {
        // Session.Boot without its first frame: both videos are used up before the store starts.
        Host.Reset();
        Scenes.RegisterAll();
        Persistent.Build();
        Host.Log = log;
        ADSController ads = ADSController.Instance;
        // Host.Get reads private fields. Showing both networks' rewarded videos before scene 2
        // opens means the store starts with none loaded.
        AdNetwork admob = (AdNetwork)Host.Get(ads, "admob"), unity = (AdNetwork)Host.Get(ads, "unityAds");
        admob.ShowRewarded(w => { });
        unity.ShowRewarded(w => { });
        Host.OpenScene(2);
        Host.Run(0.5f);
        Assert.False(GameObject.Find("Button_Store_Ad").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("Image_Store_Dots2").activeSelf);
        Assert.False(ads.IsAnyRewardedLoaded());

        // With no video loaded, the request logs that fact and credits no coins.
        ads.ShowRewardedVideo("rewarded_coins_pack");
        Assert.Equal(0, SavingScript.instance.coins);
        Assert.Contains("no rewarded video loaded", log.ToString());

        // By 1.1 s after opening, a video has loaded again and the second ad button becomes
        // interactable.
        Host.Run(0.6f);
        Assert.True(GameObject.Find("Button_Store_Ad2").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("Image_Store_Ad").activeSelf);
    }

    [Fact]
    public void RewardedReviveRespawnsTheDeadPlayerForFree()
    {
        Boot(3, "targetLvl=i:0\ncarrots=i:2\n");
        // After the tap and 6 s, the revive window is fully shown. The ad revive costs no carrots
        // or coins and moves the player back to the level's spawn point.
        Session.Execute("tap 960 540");
        Host.Run(6f);
        Assert.Equal(1f, Alpha("Window_Revive"));
        Session.Execute("send Window_Revive ButtonReviveAD");
        Assert.Equal(2, SavingScript.instance.carrots);
        Assert.Equal(0, SavingScript.instance.coins);
        Assert.False(Player.Instance.playerDead);
        Assert.Equal(GameManager.instance.LevelSpawnPoint.position, Player.Instance.transform.position);
    }

    [Fact]
    public void UnpaidStoreShowsThePurchasingErrorForEveryPaidPack()
    {
        Boot(2, "coins=i:10\n");
        // Packs 2 to 5 are paid. Without an initialized controller, each one shows the error
        // message with its close button and logs one FAIL line.
        foreach (int pack in new[] { 2, 3, 4, 5 })
        {
            Session.Execute("send Store BuyPack " + pack);
            Assert.Equal(1f, Alpha("MessageSystem"));
            Assert.Equal("PURCHASING ERROR", Text("Text_MessageTitle"));
            Assert.True(GameObject.Find("Button_MessageClose").activeSelf);
            Session.Execute("send MessageSystem ExitMessage");
        }
        // Splitting on the line and subtracting one counts how many times it appears: 4.
        Assert.Equal(4, log.ToString().Split("BuyProductID FAIL. Not initialized.").Length - 1);
        Assert.Equal(10, SavingScript.instance.coins);
        Assert.Equal(0, SavingScript.instance.removedADS);
        IAPController.Instance.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());
    }

    [Fact]
    public void PaidStoreCreditsEachPackOnceShowsTheRewardAndSaves()
    {
        Boot(2, "coins=i:10\ncarrots=i:3\n");
        PaidStore store = Paid();
        Session.Execute("send Store ShowStore");
        Assert.Equal("EUR 0.49", Text("Text_Store_price_pack_2"));
        Assert.Equal("EUR 3.49", Text("Text_Store_price_noADS"));
        Assert.Equal("EUR 2.49", Text("Text_Store_price_special"));

        // pack, product, coins, carrots after it is paid, reward icon
        object[][] packs = {
            new object[] { 0, null, 60, 3, null }, new object[] { 1, null, 60, 23, null },
            new object[] { 2, "coin_pack_1", 560, 23, "iap_coin_pack_1" },
            new object[] { 3, "coin_pack_2", 2060, 23, "iap_coin_pack_2" },
            new object[] { 5, "special_offer_coins_1", 3060, 123, "iap_special_offer_coins_1" },
            new object[] { 4, "remove_ads", 3060, 123, "iap_remove_ads" } };
        // Ad packs 0 and 1 never reach the store, so asked stays empty. coin_pack_1 adds 500 (60
        // to 560), coin_pack_2 adds 1500 (to 2060), the special offer adds 1000 coins and 100
        // carrots, and remove_ads adds no coins.
        foreach (object[] p in packs)
        {
            Session.Execute("send Store BuyPack " + p[0]);
            Assert.Equal(p[1] == null ? 0 : 1, store.asked.Count);
            if (p[1] != null)
            {
                Assert.Equal(p[1], store.asked[0]);
                // While it waits for payment, the message shows "PURCHASING..." with its close
                // button hidden.
                Assert.True(MessageSystem.Instance.messageActive);
                Assert.False(((GameObject)Host.Get(MessageSystem.Instance, "button_close")).activeSelf);
                Assert.Equal("PURCHASING...", Text("Text_MessageTitle"));
                // A completed purchase hides the message and opens the reward window with that
                // product's icon.
                Assert.Equal(PurchaseProcessingResult.Complete, store.Pay());
                store.asked.Clear();
                Assert.Equal(0f, Alpha("MessageSystem"));
                Assert.Equal(1f, Alpha("RewardWindow"));
                Assert.Equal(p[4], GameObject.Find("Image_RewardIcon").GetComponent<Image>().sprite.name);
                Session.Execute("send RewardWindow ExitWindow");
            }
            Assert.Equal(p[2], SavingScript.instance.coins);
            Assert.Equal(p[3], SavingScript.instance.carrots);
            // The '\n' makes the value match exactly; without it "coins=i:60" would also match
            // "coins=i:600".
            Assert.Contains("coins=i:" + p[2] + "\n", File.ReadAllText(prefs));
        }
        Assert.Equal(1, SavingScript.instance.removedADS);
        Assert.False(Menu_LvlSelection.Instance.button_noads.activeSelf);
        Assert.Contains("removedADS=i:1", File.ReadAllText(prefs));

        // A failed purchase shows the error message. The failed purchase and the unsupported
        // restore leave coins at 3060.
        IAPController.Instance.OnPurchaseFailed(store.products.WithID("coin_pack_1"), PurchaseFailureReason.UserCancelled);
        Assert.Equal(1f, Alpha("MessageSystem"));
        Assert.Equal("PURCHASING ERROR", Text("Text_MessageText"));
        IAPController.Instance.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
        Assert.Equal(3060, SavingScript.instance.coins);
    }

    [Fact]
    public void PaidDoublerFromGameOverDoublesTheNextCarrot()
    {
        Boot(3, "targetLvl=i:0\n");
        PaidStore store = Paid();
        // The doubler bought from the game-over window is saved once paid. Starting from no
        // carrots, one AddCarrot then gives 2.
        Session.Execute("send Window_GameOver CarrotsDoubler");
        Assert.Equal(new[] { "carrots_doubler" }, store.asked);
        store.Pay();
        Assert.Equal(1, SavingScript.instance.carrotDoubler_iap);
        Assert.Equal("Carrots doubled", Text("Text_RewardDesc"));
        Assert.Contains("carrotDoubler_iap=i:1", File.ReadAllText(prefs));
        Level_HUD.Instance.AddCarrot();
        Assert.Equal(2, SavingScript.instance.carrots);
    }

    [Fact]
    public void InterstitialAfterRestartHomeAndIdleUnlessAdsRemoved()
    {
        string[] buttons = { "Restart", "Home", "Idle" };
        int[] scenes = { 3, 2, 1 };
        for (int i = 0; i < 6; i++)
        {
            // i / 3 gives removedADS 0 for rounds 0 to 2 and 1 for rounds 3 to 5, and i % 3 picks
            // the button and its scene. For example, i = 4 boots with ads removed, presses Home,
            // lands in scene 2 and shows no interstitial.
            Boot(3, "targetLvl=i:0\nremovedADS=i:" + i / 3 + "\n");
            Session.Execute("send Window_GameOver " + buttons[i % 3]);
            Host.Run(1f);
            Assert.Equal(scenes[i % 3], UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(i < 3 ? 1 : 0, log.ToString().Split("interstitial shown").Length - 1);
            // The request flag ends up cleared whether or not an interstitial was shown. The log
            // is emptied so each round counts only its own lines.
            Assert.False(SavingScript.instance.interstitialRequested);
            log.GetStringBuilder().Clear();
        }
    }
}
