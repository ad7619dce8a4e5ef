/*
 * Covers the village scene, build index 1: the intro cutscene timeline and its skip, queued chicks
 * dropping in and being sent to buildings, taps that turn diamonds into coins, reward popups, the
 * menu chick and the diamonds window. Boot writes the given prefs lines to a temp file, boots
 * scene 1 and deletes the file. Tests that need no saved values call Session.Boot(1, null)
 * directly. Time moves through Host.Run and Host.Frame, and positions, animator states and texts
 * are read back from the objects the host holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VillageTests
{
    static GameObject Obj(string name)
    {
        // Searches every object the host holds, so inactive objects are found too. First throws if
        // no object has the name.
        return Host.Objects.First(o => o.name == name);
    }

    static string Text(string name)
    {
        return Obj(name).GetComponent<TextMeshProUGUI>().text;
    }

    static void Boot(params string[] prefs)
    {
        string p = Path.GetTempFileName();
        File.WriteAllLines(p, prefs);
        Session.Boot(1, p);
        File.Delete(p);
    }

    static int Scene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    [Fact]
    public void IntroPlaysItsScenesInTimedOrderAndEndsOnTheMap()
    {
        Session.Boot(1, null);
        List<GameObject> scenes = Obj("Cutscene_intro").GetComponent<Cutscene_intro>().scenes;
        // Substring(12) removes the "Intro_Scene_" prefix, so the active scenes read as "7,8" and
        // so on.
        System.Func<string> shown = () => string.Join(",", scenes.Where(s => s.activeSelf).Select(s => s.name.Substring(12)));
        TextMeshProUGUI left = Obj("Text_IntroLeft").GetComponent<TextMeshProUGUI>();
        ParticleSystem dust = Obj("Intro_BunnyDust").GetComponent<ParticleSystem>();
        Session.Execute("send Cutscene_intro StartIntro");
        // StartIntro plays the black bars show state, dust emission stays off, and scene 0 is
        // showing by 2 s.
        Assert.Equal("intro_blackbars_show", Obj("Intro_BlackBars").GetComponent<Animator>().playedState);
        Assert.False(dust.emission.enabled);
        Host.Run(2f);
        Assert.Equal("0", shown());
        // At 5.8 s scene 1 is partly typed out; by 6.8 s every character is visible.
        Host.Run(3.8f);
        Assert.Equal("1", shown());
        Assert.Equal("What a lovely morning in the village!", left.text);
        Assert.InRange(left.maxVisibleCharacters, 1, left.text.Length - 1);
        Assert.Equal("intro_speaker_left_0", Obj("Intro_SpeakerLeft").GetComponent<Image>().sprite.name);
        Host.Run(1f);
        Assert.Equal(left.text.Length, left.maxVisibleCharacters);
        // Scene 2 is showing at 12.8 s and scene 6 at 18.7 s.
        Host.Run(6f);
        Assert.Equal("2", shown());
        Host.Run(5.9f);
        Assert.Equal("6", shown());
        bool shook = false;
        for (int f = 0; f < 120; f++, Host.Frame()) // 18.7..20.7 s: the shake
            shook |= Camera.main.transform.position != new Vector3(0, 0, -10);
        Assert.True(shook);
        Host.Run(5.6f); // 26.3 s: scene 7 fades over scene 8
        Assert.Equal("7,8", shown());
        // An alpha between 0.1 and 0.9 shows scene 7 in the middle of its fade.
        Assert.InRange(Obj("Intro_Scene7_Background").GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f);
        Host.Run(18.7f); // 45 s: the last line, the bunny runs
        Assert.Equal("8", shown());
        Assert.Equal("Thank you, brave bunny! Hurry!", Text("Text_IntroRight"));
        Assert.Equal("cutscene_0_bunny_run", Obj("Intro_Bunny").GetComponent<Animator>().playedState);
        Assert.Equal("chick_mom_sad_idle", Obj("Intro_ChickMom").GetComponent<Animator>().playedState);
        Assert.True(dust.emission.enabled);
        // The scene is still 1 at 47.5 s and has changed to the map by 49 s.
        Host.Run(2.5f);
        Assert.Equal(1, Scene());
        Host.Run(1.5f);
        Assert.Equal(2, Scene());
    }

    [Fact]
    public void SkippingTheIntroLoadsTheMapAtOnce()
    {
        Session.Boot(1, null);
        Session.Execute("send Cutscene_intro StartIntro");
        Host.Run(10f);
        // A skip in the middle of the intro loads scene 2 at once and removes the cutscene object.
        Session.Execute("send Cutscene_intro SkipCutScene");
        Assert.Equal(2, Scene());
        Assert.DoesNotContain(Host.Objects, o => o.name == "Cutscene_intro");
    }

    [Fact]
    public void WhatTheVillageWinsIsSavedWhenLeavingForTheMap()
    {
        // C2k holds the building of chick k. The three queued chicks join the two saved ones, and
        // the diamond tap adds 2 coins (100 to 102).
        Boot("completedLvls=i:6", "chicks=i:2", "chicksInQueue=i:3", "C20=i:1", "C21=i:4", "coins=i:100");
        Host.Run(4f);
        Session.Execute("tap 763 570"); // building 1's diamond
        Host.Run(3f);
        Session.Execute("send Cutscene_intro SkipCutScene");
        Host.Run(1f);
        Assert.Equal(2, Scene());
        Assert.Equal("102 <sprite=0>", Text("Text_MapCoins"));
        Assert.Equal("<sprite=1> +0", Text("Text_ChicksInQueue"));
        // Leaving for the map saves 5 chicks and an empty queue, and writes C22 to C24 for the
        // three chicks that came from the queue.
        Assert.Equal(new[] { 102, 5, 0 }, new[] { "coins", "chicks", "chicksInQueue" }.Select(PlayerPrefs.GetInt));
        Assert.All(new[] { "C22", "C23", "C24" }, k => Assert.True(PlayerPrefs.HasKey(k)));
    }

    [Fact]
    public void QueuedChicksDropThenGoOnlyToBuiltBuildingsWithRoom()
    {
        Boot("chicksInQueue=i:13");
        SavingScript save = SavingScript.instance;
        List<Idle_HouseController> buildings = Idle_Controller.Instance.buildings;
        List<Idle_ChickController> chicks = Idle_Controller.Instance.chicks;
        Assert.Equal("0/12", Text("Text_Chicks"));
        // The first chick drops between 1.1 s and 1.25 s, the next 0.2 s later, and all 13 are
        // down by 3.95 s. The count text can go past its maximum, giving "13/12".
        Host.Run(1.1f);
        Assert.Empty(chicks);
        Host.Run(0.15f);
        Assert.Equal(1, save.chicks);
        Assert.Equal("1/12", Text("Text_Chicks"));
        Host.Run(0.2f);
        Assert.Equal(2, save.chicks);
        Host.Run(2.5f);
        Assert.Equal(13, save.chicks);
        Assert.Equal(0, save.chicksInQueue);
        Assert.Equal("13/12", Text("Text_Chicks"));
        Assert.All(chicks, c => Assert.False(c.assigned));

        Host.Run(1.1f);
        // 1.1 s after the drops, twelve chicks are sent out (3 + 4 + 0 + 2 + 3). Building 2 gets
        // none, and the one left over keeps index -1 and no target.
        Assert.Equal(new[] { 3, 4, 0, 2, 3 }, buildings.Select(b => b.chicks));
        Idle_ChickController free = chicks.Single(c => !c.assigned);
        Assert.Equal(-1, free.buildingIdx);
        Assert.Null(free.actual_target);
        Assert.All(chicks.Where(c => c.assigned), c => Assert.Same(buildings[c.buildingIdx].gameObject, c.actual_target));
        // Sent chicks show a heart for about a second; the chick that was not sent never shows
        // one.
        Assert.All(chicks.Where(c => c.assigned), c => Assert.True(((GameObject)Host.Get(c, "heart")).activeSelf));
        Assert.False(((GameObject)Host.Get(free, "heart")).activeSelf);
        Host.Run(1.1f);
        Assert.All(chicks, c => Assert.False(((GameObject)Host.Get(c, "heart")).activeSelf));
    }

    [Fact]
    public void SavedChicksStartAtTheirBuildingAndWanderThereOnTheFloor()
    {
        // C2k holds the building index of chick k, or -1 for none. Chicks 0 and 1 start at
        // buildings 0 and 4 (x -300 and 650), chick 2 starts near x 0 with no building, and the
        // counts come to 1, 0, 0, 0, 1.
        Boot("chicks=i:3", "C20=i:0", "C21=i:4", "C22=i:-1");
        List<Idle_HouseController> buildings = Idle_Controller.Instance.buildings;
        List<Idle_ChickController> chicks = Idle_Controller.Instance.chicks;
        Assert.Equal(new Vector3(-300, -60, 0), chicks[0].transform.position);
        Assert.Equal(new Vector3(650, -60, 0), chicks[1].transform.position);
        Assert.InRange(chicks[2].transform.position.x, -10f, 10f);
        Assert.False(chicks[2].assigned);
        Assert.Equal(new[] { 1, 0, 0, 0, 1 }, buildings.Select(b => b.chicks));
        Assert.Equal("3/12", Text("Text_Chicks"));

        Host.Run(3f); // no queue: the free chick is still sent 1 s after the drops
        Assert.Equal(0, chicks[2].buildingIdx);
        Assert.Equal(new[] { 2, 0, 0, 0, 1 }, buildings.Select(b => b.chicks));

        // Over 360 frames, chick 0 never goes below -115.5 but gets above -110 when it hops.
        float top = -200f;
        for (int f = 0; f < 360; f++)
        {
            Host.Frame();
            top = Mathf.Max(top, chicks[0].transform.position.y);
            Assert.True(chicks[0].transform.position.y > -115.5f);
        }
        Assert.True(top > -110f); // hops
        // After landing, each chick stays within 41 units of its target building's x.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(chicks[i].firstGroundTouch);
            Assert.InRange(chicks[i].transform.position.x, chicks[i].actual_target.transform.position.x - 41f,
                chicks[i].actual_target.transform.position.x + 41f);
        }
    }

    [Fact]
    public void TappingABuildingOrItsDiamondSendsItsDiamondsAsCoins()
    {
        Boot("chicks=i:2", "C20=i:0", "C21=i:0", "coins=i:10");
        SavingScript save = SavingScript.instance;
        Session.Execute("tap 763 461"); // Building_1: built, no chicks
        // A building with no chicks has nothing to give: no coins are pending and no popup
        // appears.
        Assert.Equal(0, save.coinsAmountToAdd);
        Assert.DoesNotContain(Host.Objects, o => o.name.StartsWith("CoinPopup_1") && o.activeSelf);

        Session.Execute("tap 369 461"); // Building_0: level 1 x 2 chicks
        // Level 1 times 2 chicks gives 2 coins, carried as one coin per popup on two of the three
        // popups, all flying to Text_Coins. Coins stay at 10 until they land.
        Assert.Equal(2, save.coinsAmountToAdd);
        Assert.Equal(10, save.coins);
        CoinPopup[] popups = Enumerable.Range(0, 3).Select(k => Obj("CoinPopup_0_" + k).GetComponent<CoinPopup>()).ToArray();
        Assert.Equal(new[] { true, true, false }, popups.Select(p => p.gameObject.activeSelf));
        Assert.All(popups.Take(2), p => Assert.Equal(1, p.amountInOnePopup));
        Assert.All(popups.Take(2), p => Assert.Same(Obj("Text_Coins"), p.target));
        Host.Run(3f);
        Assert.Equal(12, save.coins);
        Assert.Equal(0, save.coinsAmountToAdd);
        Assert.Equal("12 <sprite=0>", Text("Text_Coins"));
        Assert.All(popups, p => Assert.False(p.gameObject.activeSelf));

        Session.Execute("tap 369 570"); // its diamond
        // Tapping the diamond fires its claim trigger and queues 2 more coins. The diamond hides
        // between 0.7 s and 0.85 s, and coins reach 14.
        Assert.Contains("claim", Obj("DiamondIcon_0").GetComponent<Animator>().triggers);
        Assert.Equal(2, save.coinsAmountToAdd);
        Host.Run(0.7f);
        Assert.True(Obj("Diamond_0").activeSelf);
        Host.Run(0.15f);
        Assert.False(Obj("Diamond_0").activeSelf);
        Host.Run(3f);
        Assert.Equal(14, save.coins);
    }

    [Fact]
    public void RewardPopupsCreditTheirShareOnceWhilePending()
    {
        Boot("carrotsAmountToAdd=i:5", "foodAmountToAdd=i:10");
        SavingScript save = SavingScript.instance;
        GameObject carrot = Obj("CarrotPopup"), food = Obj("FoodPopup");
        Host.Run(1.5f); // out on its ring, waiting
        // At 1.5 s the carrot popup waits 59 to 121 units from (960, 600) and has not yet credited
        // anything.
        Assert.InRange(Vector2.Distance(carrot.transform.position, new Vector2(960, 600)), 59f, 121f);
        Assert.Equal(0, save.carrots);

        // Exiting food mode credits the food popup's share at once: 5 of the 10 credited and 5
        // still pending. The second exit adds nothing because the popup is already inactive.
        Session.Execute("send Idle_UI ExitFoodMode"); // the food popup in flight credits at once
        Assert.Equal(5, save.food);
        Assert.Equal(5, save.foodAmountToAdd);
        Assert.Equal("5", Text("Text_Food"));
        Assert.False(food.activeSelf);
        Assert.True(carrot.activeSelf);
        Session.Execute("send Idle_UI ExitFoodMode");
        Assert.Equal(5, save.food);

        // By 3.5 s the carrot popup has landed on the carrot text and credited all 5.
        Host.Run(2f);
        Assert.False(carrot.activeSelf);
        Assert.Equal(Obj("Text_Carrots").transform.position, carrot.transform.position);
        Assert.Equal(5, save.carrots);
        Assert.Equal(0, save.carrotsAmountToAdd);
        Assert.Equal("5 <sprite=2>", Text("Text_Carrots"));

        carrot.SetActive(true); // nothing pending: it flies but credits nothing
        food.SetActive(true); // flies the whole way and credits its share
        Vector3 p1 = (Vector3)Host.Get(food.GetComponent<FoodPopup>(), "point_1");
        Vector3 p3 = (Vector3)Host.Get(food.GetComponent<FoodPopup>(), "point_3");
        Vector3 p4 = (Vector3)Host.Get(food.GetComponent<FoodPopup>(), "point_4");
        Assert.InRange(Vector3.Distance(p1, p4) / p3.magnitude, 0.19f, 0.41f); // the path bends
        // The food popup credits the remaining 5 (total 10, nothing pending). Carrots stay at 5.
        Host.Run(4f);
        Assert.False(carrot.activeSelf);
        Assert.False(food.activeSelf);
        Assert.Equal(5, save.carrots);
        Assert.Equal(10, save.food);
        Assert.Equal(0, save.foodAmountToAdd);
    }

    [Fact]
    public void IntroChicksLandOnTheirFloorAndWalkNearTheirTarget()
    {
        Session.Boot(1, null);
        Obj("Intro_Scene_8").SetActive(true); // as the intro does at 25 s
        CutsceneChickController chick = Obj("Intro_Chick_0").GetComponent<CutsceneChickController>();
        SpriteRenderer sprite = chick.GetComponent<SpriteRenderer>();
        Host.Run(0.9f);
        Assert.Equal(new Vector3(60, -55, 0), chick.transform.position); // held until ActivateChick
        Assert.False(chick.firstGroundTouch);
        float lastX = chick.transform.position.x, top = -200f;
        // The chick is checked for 480 frames. It must stay above -115.5, and its highest point
        // after first landing must pass -110.
        for (int f = 0; f < 480; f++)
        {
            Host.Frame();
            float x = chick.transform.position.x;
            // flipX is false while the chick moves right and true while it moves left; a frame
            // with no change in x checks nothing.
            if (x > lastX) Assert.False(sprite.flipX);
            if (x < lastX) Assert.True(sprite.flipX);
            if (chick.firstGroundTouch) top = Mathf.Max(top, chick.transform.position.y);
            Assert.True(chick.transform.position.y > -115.5f);
            lastX = x;
        }
        Assert.True(chick.firstGroundTouch);
        Assert.True(top > -110f);
        Assert.InRange(chick.transform.position.x, 109f, 190f); // around the chick mom at 150
    }

    [Fact]
    public void MenuChickSlidesInWhileAllowedAndDiamondsWindowNeedsFiveLevels()
    {
        Session.Boot(1, null);
        // On a fresh boot the diamonds window is hidden; booting with 5 completed levels shows it.
        Assert.False(Obj("Window_GetDiamonds").activeSelf);
        GameObject image = Obj("ChickMenu_Image");
        Assert.False(image.activeSelf);
        // The image appears within 0.2 s of ActivateChick and slides to its local origin by 3.2 s.
        // ResetPosition puts it back at (0, -200, 0) within 1 s.
        Session.Execute("send ChickMenu ActivateChick");
        Host.Run(0.2f);
        Assert.True(image.activeSelf);
        Host.Run(3f);
        Assert.True(Vector3.Distance(Vector3.zero, image.transform.localPosition) < 0.1f);
        Session.Execute("send ChickMenu ResetPosition");
        Host.Run(1f);
        Assert.Equal(new Vector3(0, -200, 0), image.transform.localPosition);

        Boot("completedLvls=i:5");
        Assert.True(Obj("Window_GetDiamonds").activeSelf);
    }
}
