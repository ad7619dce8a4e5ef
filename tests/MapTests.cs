/*
 * Exercises the map scene and the village camera by booting scenes on prefs files and driving them
 * with tap, drag, key, send and show commands. Boot first disposes the previous prefs file, then
 * writes the new one, boots, and only afterwards swaps in a fresh log, so lines logged during boot
 * are not captured. Do requires an empty reply from every command, so a rejected command fails at
 * once. Tap(level) converts a waypoint's world position to a screen point through the main camera
 * before tapping it.
 */
using System;
using System.IO;
using EngineHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Scene 2, the map: choosing and playing a level, its HUD, Escape, skins, the debug panel; the menu camera.
public class MapTests : IDisposable
{
    string prefs;
    StringWriter log;

    static SavingScript S { get { return SavingScript.instance; } }
    static Menu_LvlSelection Sel { get { return Menu_LvlSelection.Instance; } }
    static Transform Cam { get { return Camera.main.transform; } }

    // Boots the scene on saved progress written as a player's prefs file, and records the log.
    void Boot(int scene, string saved)
    {
        // Disposing first deletes the file from an earlier Boot in the same test and clears
        // Host.PrefsPath.
        Dispose();
        prefs = Path.GetTempFileName();
        // Spaces become line breaks, so "a=i:1 b=s:1,1" gives one key per line and no value may
        // contain a space.
        File.WriteAllText(prefs, saved.Replace(' ', '\n') + "\n");
        Session.Boot(scene, prefs);
        Host.Log = log = new StringWriter();
    }

    public void Dispose()
    {
        Host.PrefsPath = null;
        if (prefs != null) File.Delete(prefs);
    }

    static void Do(string command)
    {
        Assert.Equal("", Session.Execute(command));
    }

    static void Tap(int level)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Map.Waypoint(level));
        // Invariant formatting writes the coordinates with a dot as decimal separator whatever the
        // machine's culture.
        Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    static float Alpha(string name)
    {
        return GameObject.Find(name).GetComponent<CanvasGroup>().alpha;
    }

    static float BunnyX()
    {
        return GameObject.Find("Bunny").transform.position.x;
    }

    [Fact]
    public void FirstLaunchShowsTheHandAndTheCharacterWalksToTheTargetAndPlaysIt()
    {
        // With no prefs at all, the first launch shows the hand and hides both the HUD buttons and
        // Play.
        Session.Boot(2, null);
        Assert.True(Sel.hand.activeSelf);
        Assert.Equal(0, Alpha("HUD_Buttons"));
        Assert.False(Sel.button_play.activeSelf);

        // The bunny starts on waypoint 2 with the camera at x -800. Within 1.5 s it walks to
        // target 3, which becomes the active level and shows Play.
        Boot(2, "completedLvls=i:3 targetLvl=i:3 activeLvl=i:2 bezierProgress=f:0.04 unlockedLocks=s:1,1,0,0,0,0");
        Assert.False(Sel.hand.activeSelf);
        Assert.Equal(1, Alpha("HUD_Buttons"));
        Assert.Equal(Map.Waypoint(2).x, BunnyX(), 1f);
        Assert.Equal(-800, Cam.position.x);
        Host.Run(1.5f);
        Assert.Equal(3, S.activeLvl);
        Assert.Equal(Map.Waypoint(3).x, BunnyX(), 1f);
        Assert.True(Sel.button_play.activeSelf);

        Do("send Menu_LvlSelection Button_Play");
        Host.Run(1f);
        // Play loads scene 6, level 3 + 3, and writes targetLvl 3 to the prefs file.
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(3, S.actualPlayingLvl);
        Assert.Contains("targetLvl=i:3", File.ReadAllText(prefs));
    }

    [Fact]
    public void AfterAWinTheTargetMovesOnOnceAndOnlyToAReachedLevelOfAnOpenWorld()
    {
        // A real win on level 2, then Home to the map.
        Boot(5, "completedLvls=i:2 targetLvl=i:2 bezierProgress=f:0.04 unlockedLocks=s:1,1,0,0,0,0");
        // Scene 5 is level 2. Winning it and going Home makes the map move target and active level
        // on to 3 and clear openMapAfterVictory.
        Do("send Level_UI VictoryPanelStatus true");
        Do("send Level_UI HomeButton");
        Host.Run(2f);
        Assert.Equal(3, S.targetLvl);
        Assert.False(S.openMapAfterVictory);
        Assert.Equal(3, S.activeLvl);
        // Play level 3 and come home without a win: the target stays.
        Do("send Menu_LvlSelection Button_Play");
        Host.Run(1f);
        Do("send Level_UI HomeButton");
        Host.Run(1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(3, S.targetLvl);

        // Case one: 11 completed, but moving on from target 10 is refused as world locked with
        // locks 1,1,0. Case two: only 3 completed, so moving on from target 5 is refused as level
        // locked.
        string[] refused = { "completedLvls=i:11 targetLvl=i:10", "completedLvls=i:3 targetLvl=i:5" };
        string[] why = { "CAN'T MOVE BUNNY: world locked", "CAN'T MOVE BUNNY: level locked" };
        for (int i = 0; i < 2; i++)
        {
            Boot(2, refused[i] + " unlockedLocks=s:1,1,0,0,0,0");
            // Reopening the map with the flag set makes it try to advance the target. The flag is
            // cleared even when the move is refused.
            S.openMapAfterVictory = true;
            Host.OpenScene(2);
            Host.Frame();
            Assert.Equal(i == 0 ? 10 : 5, S.targetLvl);
            Assert.False(S.openMapAfterVictory);
            Assert.Contains(why[i], log.ToString());
        }
    }

    [Fact]
    public void WinningTheLastLevelOpensTheMapWithTheTargetKeptAndTheSkinShown()
    {
        // Winning level 50 with every lock open must not move the target past 50 or log an
        // exception, and the saved skin 2 must show on the bunny.
        Boot(53, "completedLvls=i:50 targetLvl=i:50 activeLvl=i:50 actualPlayingLvl=i:50 unlockedLocks=s:1,1,1,1,1,1 unlockedSkins=s:1,1,1,0 currentPlayerSkin=i:2");
        Do("tap 900 500");
        Do("send Level_UI VictoryPanelStatus true");
        Do("send Level_UI HomeButton");
        Host.Run(1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(50, S.targetLvl);
        Assert.Equal("player_skin_2", GameObject.Find("Bunny_Sprite").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TappedWaypointsAndTheUnlockWindow()
    {
        // The 100 coins fall short of the 600 unlock price below.
        Boot(2, "completedLvls=i:10 targetLvl=i:10 activeLvl=i:10 bezierProgress=f:0.2 unlockedLocks=s:1,1,0,0,0,0 coins=i:100");
        // Tapping reached level 9 retargets at once, hides Play while the bunny walks and logs
        // map_pickLevel. Tapping it again on arrival keeps Play shown.
        Tap(9);
        Assert.Equal(9, S.targetLvl);
        Assert.False(Sel.button_play.activeSelf);
        Assert.Contains("map_pickLevel", log.ToString());
        Host.Run(1.5f);
        Assert.Equal(9, S.activeLvl);
        Assert.True(Sel.button_play.activeSelf);
        Tap(9);
        Assert.True(Sel.button_play.activeSelf);

        // World 2 is locked: the window asks unlockPrice[12]; too few coins opens the store and changes nothing.
        Tap(12);
        Assert.Equal(1, Alpha("Window_UnlockLvl"));
        Assert.Equal("600 <sprite=0>", GameObject.Find("Text_UnlockPrice").GetComponent<TMPro.TextMeshProUGUI>().text);
        // With 100 coins, Unlock opens the store and leaves coins, lock and target unchanged.
        Do("send Window_UnlockLvl Unlock");
        Assert.True(Sel.storeWindowShowed && S.coins == 100 && S.unlockedLocks[2] == 0 && S.targetLvl == 9);

        // With 700 coins the unlock spends 600, leaving 100, sets lock 2, closes the window and
        // saves the locks.
        S.coins = 700;
        Do("send Window_UnlockLvl Unlock");
        Assert.True(S.coins == 100 && S.unlockedLocks[2] == 1 && !Sel.unlockLvlWindowShowed);
        Assert.Equal(0, Alpha("Window_UnlockLvl"));
        Assert.Contains("unlockedLocks=s:1,1,1,0,0,0", File.ReadAllText(prefs));

        // Level 12 is open now but not reached.
        Tap(12);
        // Level 12 is open but not reached, so the tap leaves target 9 and opens no window.
        Assert.Equal(9, S.targetLvl);
        Assert.Equal(0, Alpha("Window_UnlockLvl"));
    }

    [Fact]
    public void BackBelowFiveLevelsOnlyShowsTheMessage()
    {
        // With 4 completed levels Back stays on the map and shows Village locked. With 5 it loads
        // scene 1.
        Boot(2, "completedLvls=i:4 targetLvl=i:4");
        Do("send Menu_LvlSelection Button_Back");
        Host.Run(1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("Text_MessageTitle: Village locked", Session.Execute("show"));

        Boot(2, "completedLvls=i:5 targetLvl=i:4");
        Do("send Menu_LvlSelection Button_Back");
        Host.Run(1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void HudShowsProgressAndEachChickIconMovesOneChickToTheQueue()
    {
        // The saved level stars 3 and 2 add up to the 5 shown, and removedADS hides the no-ads
        // button.
        Boot(2, "completedLvls=i:5 targetLvl=i:4 coins=i:42 lvlStars0=i:3 lvlStars1=i:2 chicksFromLastLvl=i:3 chicksInQueue=i:1 "
            + "removedADS=i:1 newBestScore=i:5 crownsUnlocked=s:1 crownsCollected=s:0");
        string show = Session.Execute("show");
        Assert.Contains("Text_MapCoins: 42 <sprite=0>", show);
        Assert.Contains("Text_MapStars: 5 <sprite=5>", show);
        Assert.True(Sel.dot_achivements.activeSelf && Sel.dot_timers.activeSelf);
        Assert.False(Sel.button_noads.activeSelf || Sel.dot_info.activeSelf);
        Assert.Equal("button_home_n", Sel.button_home.GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Opening the map sets notifications_requested to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("notifications_requested"));

        // Within 5 s the three chicks from the last level join the one queued, making 4. Two more
        // seconds add none.
        Host.Run(5f);
        Assert.True(S.chicksInQueue == 4 && S.chicksFromLastLvl == 0);
        Assert.Contains("Text_ChicksInQueue: <sprite=1> +4", Session.Execute("show"));
        Host.Run(2f);
        Assert.Equal(4, S.chicksInQueue);
    }

    [Fact]
    public void EscapeClosesTheFirstOpenWindowInTheCodesOrder()
    {
        Boot(2, "completedLvls=i:11 targetLvl=i:10 unlockedLocks=s:1,1,0,0,0,0");
        // The flags are listed in the order Escape closes them, and all nine windows are opened
        // before the loop.
        string[] flags = { "storeWindowShowed", "messagePanelOpen", "unlockLvlWindowShowed", "settingsWindowShowed",
            "achievementWindowShowed", "skinsPanelOpen", "giftPanelOpen", "timersWindowShowed", "exitPanelOpen" };
        Store.Instance.ShowStore();
        MessageSystem.Instance.ShowMessage("t", "x", true);
        Sel.ShowUnlockLvlWindow(12, GameObject.Find("Waypoint_12").GetComponent<Menu_WaypointController>());
        foreach (string w in new[] { "Window_Settings ShowWindow", "Window_Achievements ShowWindow", "Menu_Skin_Selection OpenSkinsPanel",
            "Window_Gift ShowWindow", "Window_Timers ShowWindow", "Window_Exit ShowWindow" })
            Do("send " + w);
        // After Escape number k + 1, flags 0 to k are closed and the rest stay open. For k = 2,
        // the store, message and unlock windows are closed.
        for (int k = 0; k < flags.Length; k++)
        {
            Do("key Escape");
            for (int f = 0; f < flags.Length; f++)
                Assert.True((bool)Host.Get(Sel, flags[f]) == (f > k), flags[f] + " after Escape " + (k + 1));
        }
        // With every window closed, Escape opens the exit panel again.
        Do("key Escape");
        Assert.True(Sel.exitPanelOpen);

        // A message shown with false as its last argument survives Escape, and the exit panel
        // stays open with it.
        MessageSystem.Instance.ShowMessage("wait", "purchasing", false);
        Do("key Escape");
        Assert.True(Sel.exitPanelOpen && MessageSystem.Instance.messageActive);
        // Quit on the exit window makes the host record a quit request.
        Do("send Window_Exit Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SkinsAreBrowsedBoughtAndEquipped()
    {
        // 400 coins pay 300 for skin 1, leaving 100, which is too few for skin 2.
        Boot(2, "completedLvls=i:3 targetLvl=i:3 coins=i:400");
        Do("send Menu_Skin_Selection OpenSkinsPanel");
        // Opening the skins panel moves the camera to y -190, zooms it in and swaps the two
        // panels' alpha.
        Host.Run(2f);
        Assert.Equal(-190, Cam.position.y);
        Assert.True(Camera.main.orthographicSize < 80);
        Assert.Equal(0, Alpha("Panel_LvlSelect"));
        Assert.Equal(1, Alpha("Panel_SkinSelect"));
        Menu_Skin_Selection skins = UnityEngine.Object.FindObjectOfType<Menu_Skin_Selection>();
        Do("send Menu_Skin_Selection NextRight");
        // NextRight at skin 0 stays at 0, while NextLeft raises the index.
        Assert.Equal(0, skins.currentSkinIdx);

        Do("send Menu_Skin_Selection NextLeft");
        Do("send Menu_Skin_Selection Buy");
        Assert.True(S.coins == 100 && S.unlockedSkins[1] == 1 && S.currentPlayerSkin == 1);
        Assert.Contains("currentPlayerSkin=i:1", File.ReadAllText(prefs));

        Do("send Menu_Skin_Selection NextLeft");
        Do("send Menu_Skin_Selection Buy");
        Assert.True(Sel.storeWindowShowed && S.coins == 100 && S.unlockedSkins[2] == 0 && S.currentPlayerSkin == 1);
        // Two more NextLeft steps from skin 2 reach skin 3.
        for (int i = 0; i < 2; i++) Do("send Menu_Skin_Selection NextLeft");
        Assert.Equal(3, skins.currentSkinIdx);

        for (int i = 0; i < 3; i++) Do("send Menu_Skin_Selection NextRight");
        // Buying skin 0 again only equips it. Skin 1, already owned, is then equipped with no
        // coins spent.
        Do("send Menu_Skin_Selection Buy");
        Assert.Equal(0, S.currentPlayerSkin);
        Do("send Menu_Skin_Selection NextLeft");
        Do("send Menu_Skin_Selection Buy");
        Assert.True(S.currentPlayerSkin == 1 && S.coins == 100);

        // Returning to level select restores camera y 0 and shows the equipped skin on the bunny.
        Do("send Menu_Skin_Selection OpenLvlSelectionPanel");
        Host.Run(2f);
        Assert.Equal("player_skin_1", GameObject.Find("Bunny_Sprite").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0, Cam.position.y);
        Assert.Equal(1, Alpha("Panel_LvlSelect"));
    }

    [Fact]
    public void DebugPanelShowsAndEditsProgress()
    {
        Boot(2, "completedLvls=i:4 unlockedLocks=s:1,1,0,0,0,0");
        Assert.Contains("Text_Debug_CompletedLvls: COMPLETED LVLS: 4", Session.Execute("show"));
        // CompleteLvl and UnlockLock 3 change the saved progress, and the next show reflects both.
        Do("send DebugFunctions CompleteLvl");
        Do("send DebugFunctions UnlockLock 3");
        string show = Session.Execute("show");
        Assert.True(S.completedLvls == 5 && S.unlockedLocks[3] == 1);
        Assert.Contains("Text_Debug_CompletedLvls: COMPLETED LVLS: 5", show);
        Assert.Contains("Text_Debug_Lock_0: LOCK 0: True", show);
        Assert.Contains("Text_Debug_Lock_3: LOCK 3: True", show);
        // Each ad switch logs its line, and the log ends with the second one.
        Do("send DebugFunctions SetUnityADSActive");
        Do("send DebugFunctions SetAdmobActive");
        Assert.Contains("Unity Ads active", log.ToString());
        Assert.EndsWith("AdMob active", log.ToString().Trim());
    }

    [Fact]
    public void MapCameraDragsGlidesWithinLimitsAndMovesInstantly()
    {
        // Target 25 with bezierProgress 0.5 starts the camera at x 0.
        Boot(2, "completedLvls=i:25 targetLvl=i:25 activeLvl=i:25 bezierProgress=f:0.5");
        Assert.Equal(0, Cam.position.x);
        // A 400 px drag to the left moves the camera right by 400 × 448 / 1920, about 93.3 units.
        // The camera keeps gliding after release.
        Do("drag 1200 500 800 500");
        float dragged = Cam.position.x;
        Assert.Equal(400f * 448 / 1920, dragged, 1);
        Host.Run(1f);
        Assert.True(Cam.position.x > dragged + 10);
        float x = Cam.position.x;
        // Once the glide has stopped, a 3 px drag moves nothing.
        Do("drag 1200 500 1197 500");
        Host.Run(1f);
        Assert.Equal(x, Cam.position.x);
        // Three long drags never pass x 800, and the glide settles exactly on that limit.
        for (int i = 0; i < 3; i++)
        {
            Do("drag 1900 500 100 500");
            Assert.True(Cam.position.x <= 800);
        }
        Host.Run(1f);
        Assert.Equal(800, Cam.position.x);

        CameraMovementMenu menu = CameraMovementMenu.Instance;
        // instantMove jumps to instantPos while keeping z at -10, then clears itself.
        menu.instantPos = new Vector2(-100, 0);
        menu.instantMove = true;
        Host.Run(3f);
        Assert.Equal(-100, Cam.position.x);
        Assert.Equal(-10, Cam.position.z);
        Assert.False(menu.instantMove);

        // With the skins panel open, a drag no longer moves the camera.
        Do("send Menu_Skin_Selection OpenSkinsPanel");
        Do("drag 1200 500 800 500");
        Assert.Equal(-100, Cam.position.x);
    }

    [Fact]
    public void VillageCameraStepsWithinMinus3To3AndShakesByWholeUnits()
    {
        // In the village scene 1, shake offsets are whole units within ±2 of the origin, and at
        // least one frame moves.
        Boot(1, "");
        Do("send MainCamera Shake 0.5");
        bool moved = false;
        for (int i = 0; i < 20; i++)
        {
            Host.Frame();
            Vector3 p = Cam.position;
            Assert.True(p.x == Mathf.Floor(p.x) && Math.Abs(p.x) <= 2 && p.y == Mathf.Floor(p.y) && Math.Abs(p.y) <= 2, p.ToString());
            moved |= p.x != 0 || p.y != 0;
        }
        Assert.True(moved);
        Host.Run(1f);
        // Each 100 px drag steps camPosPoint once. Five steps stop at 3, which is x 450 or 150 per
        // step. Seven steps back stop at -3, and a 20 px drag does not step.
        for (int i = 0; i < 5; i++) { Do("drag 1000 300 900 300"); Host.Run(2f); }
        Assert.Equal(3, CameraMovementMenu.Instance.camPosPoint);
        Assert.Equal(450, Cam.position.x, 0);
        for (int i = 0; i < 7; i++) { Do("drag 900 300 1000 300"); Host.Run(2f); }
        Assert.Equal(-3, CameraMovementMenu.Instance.camPosPoint);
        Do("drag 1000 300 980 300");
        Host.Run(2f);
        Assert.Equal(-3, CameraMovementMenu.Instance.camPosPoint);

        // Point 2 lands at x 300, matching 150 units per step.
        Do("send MainCamera StartMoveToExactPoint 2");
        Host.Run(2f);
        Assert.Equal(300, Cam.position.x, 0);
        // A shake moves around where the camera stands now, and leaves it there.
        Do("send MainCamera Shake 0.3");
        // The shake stays within 297 to 302 around x 300.
        for (int i = 0; i < 30; i++)
        {
            Host.Frame();
            Assert.InRange(Cam.position.x, 297, 302);
        }
        // With introActive set, a drag leaves camPosPoint at 2.
        CameraMovementMenu.Instance.introActive = true;
        Do("drag 1000 300 900 300");
        Host.Run(2f);
        Assert.Equal(2, CameraMovementMenu.Instance.camPosPoint);

    }
}
