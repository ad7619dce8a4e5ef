/*
 * Plays level scenes through tap, key and send commands and checks the flow of a run: start and
 * pause, death, revive prices and countdown, game-over offers and exits, victory saving, the
 * Boss_1 levels and small props. Each test instance owns one temp prefs file. Boot rewrites that
 * file, opens scene level + 3 and runs one frame, and Dispose deletes the file. The helpers use
 * GameObject.Find, which finds only active objects, so Active doubles as a visibility check.
 */
using System;
using System.IO;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A level's run, death, revive, game over, victory and props, through the example's level scenes.
// Timings there: tap at 0, checkpoint at 0.9 s, kill zone at 2.85 s, game over about 8.7 s.
public class LevelTests : IDisposable
{
    /// <summary>
    /// Several Boot calls in one test reuse this file, and each call overwrites it.
    /// </summary>
    string prefs = Path.GetTempFileName();

    public void Dispose()
    {
        File.Delete(prefs);
    }

    // Opens level N as the map would: its saved progress names the level played.
    void Boot(int level, string saved = "")
    {
        // Both targetLvl and actualPlayingLvl name the level. Any extra keys follow in the same
        // key=type:value line form.
        File.WriteAllText(prefs, "targetLvl=i:" + level + "\nactualPlayingLvl=i:" + level + "\n" + saved);
        Session.Boot(level + 3, prefs);
        Host.Frame();
    }

    static StringWriter CaptureLog()
    {
        StringWriter log = new StringWriter();
        Host.Log = log;
        return log;
    }

    static void Tap()
    {
        Session.Execute("tap 900 500");
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    static bool Shown(string window)
    {
        // Only full alpha counts as shown, so a window still fading reads as hidden.
        return GameObject.Find(window).GetComponent<CanvasGroup>().alpha == 1;
    }

    static bool Active(string name)
    {
        return GameObject.Find(name) != null;
    }

    [Fact]
    public void RunStartsOnTapPausesWithEscapeAndGoesHome()
    {
        Boot(2);
        Player p = Player.Instance;
        // Escape before the first tap does not pause.
        Session.Execute("key Escape");
        Assert.False(Level_UI.Instance.gamePaused);

        Tap();
        Host.Run(0.6f);
        Assert.Equal(1, p.moveX);
        // After 0.6 s the player is running right past x 40 and the timer has started.
        Assert.True(p.playerStart && TimeCounter.Instance.timerStarted && p.transform.position.x > 40);
        Assert.False(Active("Window_TapToStart"));

        Level_HUD.Instance.AddCoin();
        Level_HUD.Instance.AddChick();
        Assert.Equal("1<sprite=1>", Text("HUD_Chicks"));
        Session.Execute("key Escape");
        Assert.True(Level_UI.Instance.gamePaused && Shown("Window_Pause"));
        // While paused, neither the player's x nor the timer changes over a full second.
        float x = p.transform.position.x, t = TimeCounter.Instance.timer;
        Host.Run(1f);
        Assert.Equal(x, p.transform.position.x);
        Assert.Equal(t, TimeCounter.Instance.timer);

        // Resuming restores time scale 1 but ends the run: the player stops and the tap window
        // returns. About two seconds later the HUD texts are hidden and the pause window has
        // faded.
        Session.Execute("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, p.moveX);
        Assert.True(Active("Window_TapToStart"));
        Host.Run(2.1f);
        Assert.Equal("ui_panelTexts_Hide", GameObject.Find("HUD_Texts").GetComponent<Animator>().playedState);
        Assert.False(Shown("Window_Pause"));

        // Pausing a running level sets time scale 0. HomeButton then loads the map, scene 2,
        // restores time scale 1 and saves the one coin.
        Tap();
        Session.Execute("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Session.Execute("send Level_UI HomeButton");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void DeathOpensReviveWhosePriceGrowsAndWhoseCountdownEndsInGameOver()
    {
        // Twenty carrots are exactly enough for the first two prices below and not for the third.
        Boot(2, "carrots=i:20\n");
        Player p = Player.Instance;
        SavingScript save = SavingScript.instance;
        // The checkpoint replaces StartPoint as spawn point before the kill zone is reached.
        Assert.Equal("StartPoint", GameManager.instance.LevelSpawnPoint.name);
        Tap();
        Host.Run(3f);
        Assert.Equal("Checkpoint", GameManager.instance.LevelSpawnPoint.name);
        Assert.True(p.playerDead && Shown("Window_Revive"));
        Assert.Equal(0, p.moveX);
        Assert.Equal("20<sprite=2>", Text("Revive_Carrots"));
        // Escape over the revive window does not pause.
        Session.Execute("key Escape");
        Assert.False(Level_UI.Instance.gamePaused);

        // A rewarded ad revives for free and leaves the price.
        Host.Run(1f);
        Session.Execute("send Revive_Button_AD onClick");
        Assert.False(p.playerDead);
        // The ad revive puts the player back at the checkpoint, near x 100.
        Assert.Equal(100f, p.transform.position.x, 1);
        Assert.Equal(20, save.carrots);
        Assert.True(Active("Window_TapToStart"));

        // Price p = 5, then 3p, then 5p; owning exactly the price is enough, less is not.
        int[] prices = { 5, 15, 25 };
        int left = 20;
        foreach (int price in prices)
        {
            Tap();
            // Each tap reruns from the checkpoint to death within 2.5 s. The click comes one
            // second later, inside the countdown.
            Host.Run(2.5f);
            Assert.True(p.playerDead);
            Assert.Equal(price + "<sprite=2>", Text("Revive_Price"));
            bool paid = left >= price;
            Assert.Equal(paid, GameObject.Find("Revive_Button_Carrots").GetComponent<Button>().interactable);
            Host.Run(1f);
            Session.Execute("send Revive_Button_Carrots onClick");
            left -= paid ? price : 0;
            Assert.Equal(left, save.carrots);
            Assert.Equal(!paid, p.playerDead);
        }

        // Game over has not appeared 4 s after the refused click but has 2.5 s later. It replaces
        // the revive window and stops the timer.
        Host.Run(4f);
        Assert.False(Shown("Window_GameOver"));
        Host.Run(2.5f);
        Assert.True(Shown("Window_GameOver"));
        Assert.False(Shown("Window_Revive"));
        Assert.False(TimeCounter.Instance.timerStarted);
    }

    [Fact]
    public void AReviveWithinTheCountdownsDelayIsNotFollowedByGameOver()
    {
        // A carrot revive at 2.9 s cancels the pending game over. At 9.9 s, past the usual
        // game-over point, only the tap window is up.
        Boot(3, "carrots=i:10\n");
        Tap();
        Host.Run(2.9f);
        Assert.True(Player.Instance.playerDead);
        Session.Execute("send Revive_Button_Carrots onClick");
        Assert.False(Player.Instance.playerDead);
        Host.Run(7f);
        Assert.False(Shown("Window_GameOver"));
        Assert.True(Active("Window_TapToStart"));
    }

    [Fact]
    public void RunStartsInCheckpointDirectionAfterReviveElsePausedDirectionElseRight()
    {
        Boot(2);
        Player p = Player.Instance;
        // Host.Set writes -1, meaning left, into the checkpoint's spawnDirection.
        Host.Set(GameObject.Find("Checkpoint").GetComponent<Checkpoint>(), "spawnDirection", -1);
        Tap();
        // The first tap runs right, since no revive has taken the checkpoint's direction yet.
        Assert.Equal(1, p.moveX);
        Host.Run(3f);
        Assert.True(p.playerDead);

        Host.Run(1f);
        Session.Execute("send Window_Revive ButtonReviveAD");
        // After reviving at a left-facing checkpoint the sprite is flipped and the next tap runs
        // left.
        Assert.True(p.spriteRenderer.flipX);
        Tap();
        Assert.Equal(-1, p.moveX);

        Host.Run(0.5f);
        // Pause and resume stop the player, and the next tap keeps running left.
        Session.Execute("key Escape");
        Session.Execute("key Escape");
        Assert.Equal(0, p.moveX);
        Tap();
        Assert.Equal(-1, p.moveX);
    }

    [Fact]
    public void GameOverOffersFollowFlagsAndEachExitSavesFirstAndLoadsItsScene()
    {
        string[] exits = { "Restart", "Home", "Idle" };
        // Restart reloads level 2 as scene 5, Home opens the map as scene 2 and Idle opens scene
        // 1.
        int[] scenes = { 5, 2, 1 };
        for (int i = 0; i < exits.Length; i++)
        {
            // Only the third round owns both purchases. It sees the other IAP offer instead of the
            // doubler and no-ads buttons, and no interstitial.
            bool owned = i == 2;
            Boot(2, owned ? "removedADS=i:1\ncarrotDoubler_iap=i:1\n" : "");
            StringWriter log = CaptureLog();
            Tap();
            // Nine seconds is past the game-over point at about 8.7 s.
            Host.Run(9f);
            Assert.True(Shown("Window_GameOver"));
            Assert.Equal(!owned, Active("GameOver_Button_Doubler"));
            Assert.Equal(owned, Active("GameOver_Button_OtherIAP"));
            Assert.Equal(!owned, Active("GameOver_Button_NoAds"));
            if (owned)
                Assert.Equal("$ 0.99", Text("GameOver_OtherIAPPrice"));
            else
                Assert.EndsWith("$ 2.99", Text("GameOver_DoublerPrice"));

            Session.Execute("send Window_GameOver " + (owned ? "OtherIAP" : "CarrotsDoubler"));
            Assert.Contains("BuyProductID", log.ToString());

            // Coins set just before the exit must be in PlayerPrefs once the new scene is active,
            // so the exit saves before loading.
            SavingScript.instance.coins = 7 + i;
            Session.Execute("send Window_GameOver " + exits[i]);
            Assert.Equal(7 + i, PlayerPrefs.GetInt("coins"));
            Assert.Equal(scenes[i], SceneManager.GetActiveScene().buildIndex);
            Host.Run(0.6f);
            // Within 0.6 s of the new scene the log shows an interstitial only when ads were not
            // removed.
            Assert.Equal(!owned, log.ToString().Contains("interstitial shown"));
        }
    }

    [Fact]
    public void VictoryShowsTheRunAndRecordsTheWinKeepingBestStarsAndMovingOnlyForward()
    {
        // The saved 3 stars and 12 completed levels are above this win's single star on level 9,
        // so neither value is lowered.
        Boot(9, "completedLvls=i:12\nlvlStars9=i:3\n");
        Host.Run(4.2f);
        StringWriter log = CaptureLog();
        Tap();
        Host.Run(0.5f);
        Level_HUD hud = Level_HUD.Instance;
        hud.AddStar();
        hud.AddChick();
        hud.AddChick();
        hud.AddCoin();
        hud.AddCarrot();
        Session.Execute("send Level_UI VictoryPanelStatus true");
        Assert.True(Shown("Window_Victory"));
        Assert.Equal("1<sprite=5>", Text("Victory_Stars"));
        Assert.Equal("1<sprite=2>", Text("Victory_Carrots"));
        Assert.Equal("2<sprite=1>", Text("Victory_Chicks"));
        Assert.Equal("1<sprite=0>", Text("Victory_Coins"));
        Assert.Equal(3, PlayerPrefs.GetInt("lvlStars9"));
        Assert.Equal(12, PlayerPrefs.GetInt("completedLvls"));
        Assert.Equal(2, PlayerPrefs.GetInt("chicksFromLastLvl"));
        Assert.True(SavingScript.instance.openMapAfterVictory);
        // The score is posted to the leaderboard named for level 9.
        Assert.Matches(@"score \d+ on YOUR_LEADERBOARD_ID_9\r?\n", log.ToString());

        // Winning level 2 with 2 stars raises lvlStars2 from 1 to 2 and completedLvls from 2 to 3,
        // and the star total becomes 2.
        Boot(2, "completedLvls=i:2\nlvlStars2=i:1\n");
        Tap();
        for (int i = 0; i < 2; i++)
            Level_HUD.Instance.AddStar();
        Session.Execute("send Level_UI VictoryPanelStatus true");
        Assert.Equal(2, PlayerPrefs.GetInt("lvlStars2"));
        Assert.Equal(3, PlayerPrefs.GetInt("completedLvls"));
        Assert.Equal(2, PlayerPrefs.GetInt("stars"));
    }

    [Fact]
    public void Boss1IsReleasedOnStartAndFrozenAndResetOnResume()
    {
        // Levels 9 and 41 both contain Boss_1.
        foreach (int level in new[] { 9, 41 })
        {
            Boot(level);
            Boss_1 boss = Boss_1.Instance;
            Vector3 start = boss.transform.position;
            Host.Run(0.5f);
            // Before the tap the boss cannot move and stays at its start.
            Assert.False(boss.canMove);
            Assert.Equal(start, boss.transform.position);

            Tap();
            Host.Run(0.5f);
            Assert.True(boss.canMove && boss.transform.position.x > start.x);
            // Pause and resume freeze the boss and reset it to its start. It stays there until the
            // next tap releases it.
            Session.Execute("key Escape");
            Session.Execute("key Escape");
            Assert.False(boss.canMove);
            Assert.Equal(start, boss.transform.position);
            Host.Run(0.5f);
            Assert.Equal(start, boss.transform.position);

            Tap();
            Assert.True(boss.canMove);
        }
    }

    [Fact]
    public void FireballPoolCollectibleAndHealthSlider()
    {
        Boot(2);
        Level_Manager manager = Level_Manager.Instance;
        // The manager pools three fireballs, all inactive and parked at its own position.
        Assert.Equal(3, manager.fireballs.Count);
        Assert.All(manager.fireballs, f => Assert.False(f.activeSelf));
        Assert.All(manager.fireballs, f => Assert.Equal(manager.transform.position, f.transform.position));

        // The sprite (at y 40) goes up to 50, down to 30 and up again, at 20 units per second.
        Transform sprite = GameObject.Find("Collectible_Sprite").transform;
        // Starting at y 40 and moving 20 per second, the sprite reaches 50 after 0.5 s, 30 one
        // second later and 50 again one second after that, each within ±1.
        float[] after = { 0.5f, 1f, 1f }, y = { 50, 30, 50 };
        for (int i = 0; i < after.Length; i++)
        {
            Host.Run(after[i]);
            Assert.InRange(sprite.position.y, y[i] - 1, y[i] + 1);
        }

        Boot(50);
        HealthSliderController bar = UnityEngine.Object.FindObjectOfType<HealthSliderController>();
        bar.GetComponent<Health>().health = 40;
        bar.UpdateSlider();
        // The slider clamps value to its range, so reading back 40 also shows that maxValue is at
        // least 40.
        Assert.Equal(40f, bar.sliderHealth.value);
    }
}
