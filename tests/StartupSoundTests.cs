/*
 * Boots engine scenes and checks the startup services, sound effects, music order, achievements
 * and leaderboard reporting by reading the text log the engine writes. Each test starts a fresh
 * session through Boot, sometimes with a temp prefs file built by Prefs, moves simulated time with
 * Host.Run or Host.Frame, and counts log substrings with Count. Counts cover the whole log of that
 * boot, so each expected number includes every earlier matching line in the same test.
 * SoundManager.Instance and the redirected console are global, which is why the assembly turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using Xunit;

public class StartupSoundTests
{
    // Boots with the log (Host.Reset takes Console.Out) going to a writer the test reads.
    static StringWriter Boot(int scene, string prefs = null)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console.Out is swapped only around Session.Boot. The engine keeps the writer it took
        // during boot, so its later output still reaches log after the console is restored. The
        // finally block keeps a failed boot from leaving the test runner's console redirected.
        Console.SetOut(log);
        try { Session.Boot(scene, prefs); }
        finally { Console.SetOut(console); }
        return log;
    }

    static int Count(StringWriter log, string s)
    {
        // Escaping makes the search literal, so '/', ':' and '.' in event paths match only
        // themselves. Matches counts non-overlapping hits, so "FMOD play" counts every play line
        // whatever its event.
        return Regex.Matches(log.ToString(), Regex.Escape(s)).Count;
    }

    static string Prefs(string lines)
    {
        string path = Path.GetTempFileName();
        // Entries are separated by spaces and written one per line with a trailing newline, so
        // "coins=i:123 completedLvls=i:4" becomes two lines; a value cannot contain a space. The
        // caller deletes the file.
        File.WriteAllText(path, lines.Replace(' ', '\n') + "\n");
        return path;
    }

    /// <summary>
    /// Read on every access rather than cached, because each Boot can create a new SoundManager.
    /// </summary>
    static SoundManager Sound { get { return SoundManager.Instance; } }

    [Fact]
    public void StartUpInitializesAnalyticsProgressPurchasingAndSignsIn()
    {
        string prefs = Prefs("coins=i:123 completedLvls=i:4");
        StringWriter log = Boot(1, prefs);
        Assert.Contains("GameAnalytics initialized", log.ToString());
        Assert.Contains("Saved progress loaded: 4 levels completed, 123 coins", log.ToString());
        Assert.Equal(123, SavingScript.instance.coins);
        Assert.Contains("OnInitializeFailed InitializationFailureReason:PurchasingUnavailable", log.ToString());
        Assert.Equal("$ 0.99", IAPController.Instance.LocalizedPrice(true, 0));

        // Play Games becomes the active social platform between 0.95 s and 1.05 s after boot.
        // Sign-in then finishes within the next 3 s.
        Host.Run(0.95f);
        Assert.False(Social.Active is PlayGamesPlatform);
        Host.Run(0.1f);
        Assert.True(Social.Active is PlayGamesPlatform);
        Assert.False(Social.localUser.authenticated);
        Host.Run(3f);
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("Authentication successful", log.ToString());
        Assert.Contains("Username: Player", log.ToString());
        Assert.Contains("Failed to load achievement descriptions", log.ToString());
        File.Delete(prefs);
    }

    [Fact]
    public void EveryEffectAndTheButtonPlayTheirEvent()
    {
        StringWriter log = Boot(2);
        GameObject.Find("Button_Home").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, Count(log, "FMOD play event:/SFX/ui_button"));

        // Takes every public method ending in "Sound", leaves out the Start/Stop loop controls,
        // and adds PickLevel. Each call must add exactly one play line.
        foreach (var m in typeof(SoundManager).GetMethods().Where(m => (m.Name.EndsWith("Sound") && !m.Name.StartsWith("Start") && !m.Name.StartsWith("Stop")) || m.Name == "PickLevel"))
        {
            int before = Count(log, "FMOD play");
            m.Invoke(Sound, null);
            Assert.Equal(before + 1, Count(log, "FMOD play"));
            Host.Frame(0.2f);
        }
        // Every s_ field holds an event path. The two loop events are left out because their Start
        // methods were skipped above. Every other event must have been played.
        var events = typeof(SoundManager).GetFields().Where(f => f.Name.StartsWith("s_")).Select(f => (string)f.GetValue(Sound))
            .Where(e => !e.EndsWith("movement_map") && !e.EndsWith("slide"));
        Assert.All(events, e => Assert.Contains("FMOD play " + e, log.ToString()));
    }

    [Fact]
    public void EachScenesMusicStartsAfterItsLoadAndStopsBeforeTheNext()
    {
        StringWriter log = Boot(1);
        Host.Run(0.6f);
        Assert.Equal(1, Count(log, "play event:/MUSIC/music_menu"));

        // The skip happens after the menu music has started at 0.6 s. By 0.05 s later scene 2 is
        // active and the menu music has stopped, but the maps music has not played yet. It plays
        // by 0.15 s.
        Session.Execute("send Cutscene_intro SkipCutScene");
        Host.Run(0.05f);
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Count(log, "stop event:/MUSIC/music_menu"));
        Assert.Equal(0, Count(log, "music_maps"));
        Host.Run(0.1f);
        Assert.Equal(1, Count(log, "play event:/MUSIC/music_maps"));

        Session.Execute("send Menu_LvlSelection Button_Play");
        Host.Run(0.7f);
        string text = log.ToString();
        // IndexOf finds first occurrences, so the maps music must be logged as stopped before the
        // gameplay music starts.
        Assert.True(text.IndexOf("stop event:/MUSIC/music_maps") < text.IndexOf("play event:/MUSIC/music_gameplay"));
        Assert.Equal(1, Count(log, "play event:/MUSIC/music_gameplay"));
        Assert.Equal(2, Sound.musicPlays);

        // A load begun before the first scene's music is due starts the music alone.
        log = Boot(1);
        Session.Execute("send Cutscene_intro SkipCutScene");
        // The skip comes before the 0.6 s point, so the menu music never plays and only the maps
        // music starts.
        Host.Run(1f);
        Assert.Equal(0, Count(log, "music_menu"));
        Assert.Equal(1, Count(log, "play event:/MUSIC/music_maps"));
    }

    [Fact]
    public void LoopsStartOnceAndStopOnlyWhilePlaying()
    {
        string prefs = Prefs("completedLvls=i:6 targetLvl=i:2 activeLvl=i:0 unlockedLocks=s:1,1,0,0,0,0");
        // With these saved values, the map movement loop plays once and stops again within 3 s of
        // boot.
        StringWriter log = Boot(2, prefs);
        Host.Run(3f);
        Assert.Equal(1, Count(log, "play event:/SFX/player_movement_map"));
        Assert.Equal(1, Count(log, "stop event:/SFX/player_movement_map"));

        // A Start while the loop is playing does nothing, and so does a Stop while it is stopped.
        // Start, Start, Stop, Stop, Start gives 2 plays and 1 stop.
        Sound.StartBunnySlideSound();
        Sound.StartBunnySlideSound();
        Sound.StopBunnySlideSound();
        Sound.StopBunnySlideSound();
        Sound.StartBunnySlideSound();
        Assert.Equal(2, Count(log, "play event:/SFX/player_slide"));
        Assert.Equal(1, Count(log, "stop event:/SFX/player_slide"));

        // A music stop with no valid handle cuts the music bus alone: the loop plays on, stops and starts again.
        Sound.StopIntroMusic();
        Assert.Equal(1, Count(log, "stop event:/MUSIC/music_maps"));
        Assert.Equal(1, Count(log, "stop event:/SFX/player_slide"));
        // The loop is still playing, so this Stop logs its second stop and the Start logs its
        // third play.
        Sound.StopBunnySlideSound();
        Sound.StartBunnySlideSound();
        Assert.Equal(3, Count(log, "play event:/SFX/player_slide"));
        Assert.Equal(2, Count(log, "stop event:/SFX/player_slide"));
        File.Delete(prefs);
    }

    [Fact]
    public void StoppingAnInvalidMusicHandleStopsOnlyTheMusic()
    {
        StringWriter log = Boot(2);
        // Before any music has started, StopMusic does not log a bus-wide stop.
        Sound.StopMusic();
        Assert.Equal(0, Count(log, "stop all"));

        Host.Run(0.6f);
        Sound.StartBunnySlideSound();
        Sound.StopMusic();
        Assert.Equal(1, Count(log, "stop event:/MUSIC/music_maps"));
        Assert.Equal(0, Count(log, "stop event:/SFX/player_slide"));
        // The first StopMusic stopped the maps event. This second call has no valid handle, so it
        // stops the MUSIC bus once and leaves the slide loop playing until its own Stop.
        Sound.StopMusic();
        Assert.Equal(1, Count(log, "FMOD stop all bus:/MUSIC"));
        Assert.Equal(0, Count(log, "stop event:/SFX/player_slide"));
        Sound.StopBunnySlideSound();
        Assert.Equal(1, Count(log, "stop event:/SFX/player_slide"));
    }

    [Fact]
    public void AMutedBusPlaysNothing()
    {
        StringWriter log = Boot(2);
        Sound.MuteMusic(true);
        Host.Run(0.6f);
        // musicPlays counts the start request even while the bus is muted, but no play line is
        // logged.
        Assert.Equal(1, Sound.musicPlays);
        Assert.Equal(0, Count(log, "play event:/MUSIC"));

        Sound.MuteSFX(true);
        Sound.CoinsAddSound();
        Sound.ButtonSound();
        Assert.Equal(0, Count(log, "play event:/SFX"));
        // Unmuting takes effect at once: the next coin sound logs its play.
        Sound.MuteSFX(false);
        Sound.CoinsAddSound();
        Assert.Equal(1, Count(log, "play event:/SFX/counter_coin"));
    }

    [Fact]
    public void ASecondSoundManagerDestroysItself()
    {
        StringWriter log = Boot(2);
        SoundManager first = Sound;
        // A second SoundManager added after boot removes its object within one frame. Instance
        // stays the first one, and a button sound is still logged only once.
        Host.Build(() => Kit.Add<SoundManager>(Kit.Obj("SoundManager2")));
        Host.Frame();
        Assert.Null(GameObject.Find("SoundManager2"));
        Assert.Same(first, Sound);
        Sound.ButtonSound();
        Assert.Equal(1, Count(log, "play event:/SFX/ui_button"));
    }

    [Fact]
    public void AchievementsUiOpensOncePerTwoSecondsSigningInFirst()
    {
        StringWriter log = Boot(2);
        // Opening the achievements UI before sign-in first tries to authenticate, and this attempt
        // fails so early in the boot. The no-platform message is not logged.
        SystemAchievements.instance.OpenAchievemenUI();
        Assert.Contains("Authentication failed", log.ToString());
        Assert.DoesNotContain("Social: no platform to show achievements", log.ToString());

        Host.Run(2.1f);
        Assert.False(Social.localUser.authenticated);
        // At 2.1 s the platform is active but nobody is signed in. The first call signs in and
        // then shows the list. The second call comes within two seconds, so it shows nothing.
        SystemAchievements.instance.OpenAchievemenUI();
        SystemAchievements.instance.OpenAchievemenUI();
        Assert.True(Social.localUser.authenticated);
        string text = log.ToString();
        Assert.True(text.IndexOf("Authentication successful") < text.IndexOf("Play Games achievements:"));
        Assert.Equal(1, Count(log, "Play Games achievements:"));

        Host.Run(1f);
        SystemAchievements.instance.OpenAchievemenUI();
        Assert.Equal(1, Count(log, "Play Games achievements:"));
        // 1 s after the last show it is still blocked; 2.1 s after, it shows again. Sign-in ran
        // only once.
        Host.Run(1.1f);
        SystemAchievements.instance.OpenAchievemenUI();
        Assert.Equal(2, Count(log, "Play Games achievements:"));
        Assert.Equal(1, Count(log, "Authentication successful"));
    }

    [Fact]
    public void CrownNumbersZeroToTwentySevenReportTheirOwnIds()
    {
        StringWriter log = Boot(2);
        // 4.1 s covers the platform switch at about 1 s plus the 3 s sign-in.
        Host.Run(4.1f);
        // Tries -1 to 28. Only 0 to 27 report, each with its own two-digit id, which gives 28
        // reports.
        for (int n = -1; n <= 28; n++)
            SystemAchievements.instance.CheckCrownAchievement(n);
        string[] ids = null;
        Social.LoadAchievements(a => ids = a.Select(x => x.id).ToArray());
        Assert.Equal(Enumerable.Range(0, 28).Select(n => "YOUR_ACHIEVEMENT_ID_" + n.ToString("00")), ids);
        Assert.Equal(28, Count(log, "Reported achievement"));
    }

    [Fact]
    public void AScoreIsPostedInWholeMillisecondsToTheLevelsLeaderboard()
    {
        StringWriter log = Boot(15);
        Host.Run(4.1f);
        // 12.3456 s is 12345.6 ms and is truncated to 12345, not rounded.
        TimeCounter.Instance.timer = 12.3456f;
        Session.Execute("send Level_UI VictoryPanelStatus true");
        // Removing '\r' makes line endings uniform, so the trailing '\n' checks that the
        // leaderboard id ends the line.
        Assert.Contains("Play Games: score 12345 on YOUR_LEADERBOARD_ID_12\n", log.ToString().Replace("\r", ""));
        Assert.Equal(1, Count(log, "Play Games: score"));
    }
}
