/*
 * Checks the level HUD counters, the timer's text and how saved progress and chick building links
 * survive a reboot. Each test boots scene 3, or scene 1 for the save test, then calls HUD, timer
 * or save members directly and reads the results. HUD star animators are reached through Host.Get
 * by field name.
 */
using System.IO;
using EngineHost;
using UnityEngine;
using Xunit;

public class HudAndSavingTests
{
    /// <summary>
    /// Host.Get returns the HUD field with this name, which is cast to a GameObject to read its
    /// Animator.
    /// </summary>
    static Animator Anim(Level_HUD hud, string field)
    {
        return ((GameObject)Host.Get(hud, field)).GetComponent<Animator>();
    }

    [Fact]
    public void AddCarrotCountsTwiceOnlyWithTheDoubler()
    {
        Session.Boot(3, null);
        Host.Frame();
        SavingScript save = SavingScript.instance;
        int before = save.carrots;

        Level_HUD.Instance.AddCarrot();
        Assert.Equal(1, Level_HUD.Instance.carrots);
        Assert.Equal(before + 1, save.carrots);

        // With carrotDoubler_iap at 1 one AddCarrot adds 2, so the HUD count goes from 1 to 3 and
        // the saved total rises by the same 2.
        save.carrotDoubler_iap = 1;
        Level_HUD.Instance.AddCarrot();
        Assert.Equal(3, Level_HUD.Instance.carrots);
        Assert.Equal(before + 3, save.carrots);
    }

    [Fact]
    public void AddStarFillsSlotsOneToThreeOnly()
    {
        Session.Boot(3, null);
        Host.Frame();
        Level_HUD hud = Level_HUD.Instance;
        // Stars fill star_l, then star_r, then star_m with the big animation. A fourth star is
        // still counted.
        hud.AddStar();
        Host.Run(1.1f);
        Assert.Equal("ui_star_small_fill", Anim(hud, "star_l").playedState);
        Assert.Null(Anim(hud, "star_r").playedState);

        hud.AddStar();
        hud.AddStar();
        Host.Run(1.1f);
        Assert.Equal("ui_star_small_fill", Anim(hud, "star_r").playedState);
        Assert.Equal("ui_star_big_fill", Anim(hud, "star_m").playedState);

        // Rebind clears star_l's played state, so the check shows that the fourth star plays
        // nothing there.
        Anim(hud, "star_l").Rebind();
        hud.AddStar();
        Host.Run(1.1f);
        Assert.Equal(4, hud.stars);
        Assert.Null(Anim(hud, "star_l").playedState);
    }

    [Fact]
    public void TimerShowsMinutesSecondsAndMilliseconds()
    {
        Session.Boot(3, null);
        // 75 s plus one 0.25 s frame formats as 01:15 with 250 at the end.
        TimeCounter.Instance.timer = 75f;
        TimeCounter.Instance.StartTimer();
        Host.Frame(0.25f);
        Assert.StartsWith("01:15", TimeCounter.Instance.timerFormatted);
        Assert.EndsWith(" 250", TimeCounter.Instance.timerFormatted);

        // After StopTimer a 0.25 s frame adds nothing, so the timer stays at 75.25.
        TimeCounter.Instance.StopTimer();
        Host.Frame(0.25f);
        Assert.Equal(75.25f, TimeCounter.Instance.timer);
    }

    [Fact]
    public void SavedProgressAndChickLinksComeBack()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "chicksInQueue=i:2\n");
        Session.Boot(1, prefs);
        // Four seconds lets both queued chicks appear, and each must link to a building index
        // other than -1.
        Host.Run(4f);
        Idle_ChickController[] chicks = System.Array.ConvertAll(
            System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(Host.Objects, o => o.GetComponent<Idle_ChickController>() != null)),
            o => o.GetComponent<Idle_ChickController>());
        Assert.Equal(2, chicks.Length);
        Assert.All(chicks, c => Assert.NotEqual(-1, c.buildingIdx));
        SavingScript.instance.coins = 77;
        SavingScript.instance.SaveAllData();
        int[] links = System.Array.ConvertAll(chicks, c => c.buildingIdx);

        // After the reboot the coins and the chick count return, the queue is empty, and each
        // chick's index is stored under "C2" plus its position.
        Session.Boot(1, prefs);
        Assert.Equal(77, SavingScript.instance.coins);
        Assert.Equal(2, SavingScript.instance.chicks);
        Assert.Equal(0, SavingScript.instance.chicksInQueue);
        Host.Run(0.5f);
        for (int i = 0; i < links.Length; i++)
            Assert.Equal(links[i], PlayerPrefs.GetInt("C2" + i));
        File.Delete(prefs);
    }
}
