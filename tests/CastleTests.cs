/*
 * Drives the boss cutscenes of several castle levels frame by frame and checks timed outcomes
 * against the frame where the player loses control. Every test calls Enter first. Enter boots the
 * level, sends all host log output to a fresh writer and records t0, the time of that frame. To
 * then advances frames to a time measured from t0, so the static t0 and log are state that every
 * later assertion reads. Most checks come in pairs taken just before and just after an expected
 * change, which fixes when each cutscene step happens.
 */
using System.IO;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The boss cutscenes of levels 10, 20, 30 and 50, reached by the player running into the castle.
public class CastleTests
{
    /// <summary>
    /// Time.time on the frame the castle trigger cleared playerStart. Enter must set it before any
    /// To call, because every cutscene time is measured from it.
    /// </summary>
    static float t0;
    /// <summary>
    /// A new writer per Enter receives all Host.Log output. The shake checks search it, so lines
    /// from earlier runs cannot satisfy them.
    /// </summary>
    static StringWriter log;

    /// <summary>
    /// First throws when no object has this name, so a missing object fails the test instead of
    /// yielding null.
    /// </summary>
    static GameObject O(string name) { return Host.Objects.First(o => o.name == name); }
    static string Text(string name) { return O(name).GetComponent<TextMeshProUGUI>().text; }
    /// <summary>
    /// playedState is null until the animator plays something, which the Hud_Fight_2 check before
    /// its lifebar relies on.
    /// </summary>
    static string State(string name) { return O(name).GetComponent<Animator>().playedState; }
    static string Sprite(string name) { return O(name).GetComponent<Image>().sprite.name; }
    static Vector3 Pos(string name) { return O(name).transform.position; }
    static Player P { get { return Player.Instance; } }

    // Boots the level, taps and runs until the castle's trigger takes the control away; t0 is that frame.
    static void Enter(int level, string prefs = null)
    {
        // The scene index is level + 3, so level 10 boots scene 13.
        Session.Boot(level + 3, prefs);
        log = new StringWriter();
        Host.Log = log;
        // A tap at the screen centre starts the run.
        Session.Execute("tap 960 540");
        Host.Run(1f);
        // One second after the tap the run must have started and must not yet have reached the
        // trigger.
        Assert.True(P.playerStart);
        // The loop stops on the first frame with playerStart false. The 4 s guard fails the test
        // rather than looping forever if the castle is never reached.
        while (P.playerStart)
        {
            Host.Frame();
            Assert.True(Time.time < 4f);
        }
        t0 = Time.time;
    }

    // Runs frames until s seconds after the trigger.
    static void To(float s)
    {
        // The 1 ms slack keeps float drift in Time.time from adding one extra frame. With t0 = 2.0
        // and s = 1.4, frames run while Time.time < 3.399.
        while (Time.time < t0 + s - 0.001f)
            Host.Frame();
    }

    /// <summary>
    /// Castles 1 and 3 run the same sequence, so one body covers both, with n naming their objects
    /// and lines.
    /// </summary>
    [Theory]
    [InlineData(10)]
    [InlineData(30)]
    public void Castle1And3TypeTheLinesSpawnTheBossAndGiveControlBack(int level)
    {
        // For level 10, n is 1, which gives Dialogue_Boss1, speaker_boss1_0 and the key
        // cutscene_boss_1_0. For level 30, n is 3.
        int n = level / 10;
        string d = "Dialogue_Boss" + n;
        Enter(level);
        // The black bars are already showing on the trigger frame.
        Assert.Equal("BlackBars_show", State(d));
        // The player walks on briefly after the trigger: still moving at 1.4 s and stopped by 1.6
        // s.
        To(1.4f);
        Assert.Equal(1, P.moveX);
        To(1.6f);
        Assert.Equal(0, P.moveX);
        Assert.Equal("speaker_boss" + n + "_0", Sprite(d + "_Speaker"));
        string line = I2.Loc.LocalizationManager.GetTranslation("cutscene_boss_" + n + "_0");
        // Mid-typing, the text is non-empty, shorter than the full line and a prefix of it, so the
        // line is typed out rather than set whole. By 3.4 s it is complete.
        Assert.True(Text(d + "_Text").Length > 0 && Text(d + "_Text").Length < line.Length);
        Assert.StartsWith(Text(d + "_Text"), line);
        To(3.4f);
        Assert.Equal(line, Text(d + "_Text"));

        // The boss appears between 5.6 and 5.8 s together with a 2.4 s camera shake, and no shake
        // may be logged before that.
        To(5.6f);
        Assert.False(O("Boss_Castle" + n).activeSelf);
        Assert.DoesNotContain("Shake", log.ToString());
        To(5.8f);
        Assert.True(O("Boss_Castle" + n).activeSelf);
        Assert.Contains("Shake 2.4 s", log.ToString());
        To(6.9f);
        Assert.Equal("speaker_boss" + n + "_1", Sprite(d + "_Speaker"));
        // Control returns between 7.0 and 7.2 s, with the player walking right again.
        To(7.0f);
        Assert.False(P.playerStart);
        To(7.2f);
        Assert.True(P.playerStart);
        Assert.Equal(1, P.moveX);
        // The bars stay up after control returns and start hiding between 7.8 and 8.0 s.
        To(7.8f);
        Assert.Equal("BlackBars_show", State(d));
        To(8.0f);
        Assert.Equal("BlackBars_hide", State(d));
        // By 9.5 s the dialogue text shows the line with key suffix 3.
        To(9.5f);
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("cutscene_boss_" + n + "_3"), Text(d + "_Text"));
    }

    [Fact]
    public void Castle2FirstEntryClosesTheDoorsFramesTheArenaAndStartsTheFight()
    {
        Enter(20);
        // Before the fight the worm's MaxRun is 0.
        Assert.Equal(0, O("Worm").GetComponent<WormEnemy>().MaxRun);
        Camera cam = Camera.main;
        // The doors close between 0.4 and 0.6 s, as the player stops. The closed sprite and the
        // enabled collider change together.
        To(0.4f);
        Assert.Equal("door_open", O("Castle_2_Doors").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(O("Castle_2_Doors").GetComponent<BoxCollider2D>().enabled);
        To(0.6f);
        Assert.Equal(0, P.moveX);
        Assert.Equal("door_closed", O("Castle_2_Doors").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(O("Castle_2_Doors").GetComponent<BoxCollider2D>().enabled);
        // By 4.6 s the camera frames the arena at size 180 from a fixed point, the worm is idle
        // and the whole line is shown.
        To(4.6f);
        Assert.Equal(180, cam.orthographicSize);
        Assert.Equal(new Vector3(531, -56, -35), cam.transform.position);
        Assert.Equal(0, O("Worm").GetComponent<WormEnemy>().moveX);
        Assert.Equal("No one leaves this place. Not even you!", Text("Dialogue_Boss2_Text"));

        // The fight starts between 4.6 and 4.8 s: the player has control again and the worm runs
        // left with MaxRun 140.
        To(4.8f);
        WormEnemy worm = O("Worm").GetComponent<WormEnemy>();
        Assert.True(P.playerStart);
        Assert.Equal(-1, worm.moveX);
        Assert.Equal(140, worm.MaxRun);
        Assert.Equal(Facings.Left, worm.Facing);
        // The camera holds size 180 until the lifebar shows, between 5.2 and 5.6 s, and then zooms
        // in to 75.
        To(5.2f);
        Assert.Equal("BlackBars_hide", State("Dialogue_Boss2"));
        Assert.Null(State("Hud_Fight_2"));
        Assert.Equal(180, cam.orthographicSize);
        To(5.6f);
        Assert.Equal("BossHudShowLifebar", State("Hud_Fight_2"));
        Assert.Equal(75, cam.orthographicSize);
        // By 6.5 s the camera is following the player's x again.
        To(6.5f);
        Assert.Equal(P.transform.position.x, cam.transform.position.x);

        // A later entry: no dialogue, the doors stay shut, the run goes on.
        P.transform.position = new Vector3(200, P.transform.position.y, 0);
        // Moving the player back to x 200 makes it cross the trigger a second time. After 1.5 s it
        // is past x 330, still in control and still at zoom 75.
        Host.Run(1.5f);
        Assert.True(P.playerStart);
        Assert.True(P.transform.position.x > 330);
        Assert.Equal(75, cam.orthographicSize);
        Assert.Equal("door_closed", O("Castle_2_Doors").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Castle2BossDefeatedHidesTheLockTilesThenTheCameraFollowsAgain()
    {
        Enter(20);
        To(6f);
        Camera cam = Camera.main;
        // BossDefeated is sent at 6 s, once the fight camera has settled. The lifebar hides within
        // the same call.
        Session.Execute("send Castle_2 BossDefeated");
        Assert.Equal("BossHudHideLifebar", State("Hud_Fight_2"));
        // One frame later the camera widens to 160 and LockTile_0 starts its hide state.
        Host.Frame();
        Assert.Equal(160, cam.orthographicSize);
        Assert.Equal("TileLock_Hide", State("LockTile_0"));
        // At 1.05 s tile 0 is inactive and LockTile_2 is hiding, while LockTile_1 is asserted
        // still active.
        Host.Run(1.05f);
        Assert.False(O("LockTile_0").activeSelf);
        Assert.True(O("LockTile_1").activeSelf);
        Assert.Equal("TileLock_Hide", State("LockTile_2"));
        // While the tiles hide, the camera stays on the arena point at size 160.
        Host.Run(0.8f);
        Assert.False(O("LockTile_2").activeSelf);
        Assert.Equal(new Vector3(531, -56, -35), cam.transform.position);
        Assert.Equal(160, cam.orthographicSize);

        // Three tiles: 3 x 0.4 s + 4 x 0.4 s, then back to the player, following it on.
        Host.Run(1.0f);
        // 3 × 0.4 s + 4 × 0.4 s is 2.8 s, just under the 2.85 s run since the defeat, so zoom 75
        // and following are back.
        Assert.Equal(75, cam.orthographicSize);
        Assert.True(PixelCameraController.instance.canFollow);
        // Half a second later the camera sits exactly on the player on both axes.
        Host.Run(0.5f);
        Assert.Equal(P.transform.position.x, cam.transform.position.x);
        Assert.Equal(P.transform.position.y, cam.transform.position.y);
    }

    [Fact]
    public void Castle4PanEndsWhenTheCameraHasAParentWithAnOffset()
    {
        Enter(50);
        Transform cam = Camera.main.transform;
        // The camera is parented under a new rig with its world position kept. The pan must still
        // end exactly on Camera_Target and then hand back to following the player.
        cam.SetParent(Kit.Obj("Camera_Rig", null, 0, 100).transform, true);
        To(8f);
        Assert.Equal(Pos("Camera_Target"), cam.position);
        To(15.5f);
        Assert.Contains(P.transform, ProCamera2D.Instance.CameraTargets);
        Assert.Equal(P.transform.position.y, cam.position.y);
    }

    [Fact]
    public void Castle4PansTheCameraRaisesTheLavaAndARevivePutsItBack()
    {
        string prefs = Path.GetTempFileName();
        // The saved actualPlayingLvl makes this a level 50 run, which the revive section depends
        // on.
        File.WriteAllText(prefs, "actualPlayingLvl=i:50\n");
        Enter(50, prefs);
        Transform cam = Camera.main.transform;
        GameObject s1 = O("Dialogue_Boss4_Speaker"), s2 = O("Dialogue_Boss4_Speaker2");
        // The player stops between 0.5 and 0.7 s, when the first speaker appears.
        To(0.5f);
        Assert.Equal(1, P.moveX);
        Assert.False(s1.activeSelf || s2.activeSelf);
        To(0.7f);
        Assert.Equal(0, P.moveX);
        Assert.True(s1.activeSelf);
        // At 2.6 s the camera has no ProCamera2D targets and is above the player, so it is panning
        // up.
        To(2.6f);
        Assert.Empty(ProCamera2D.Instance.CameraTargets);
        Assert.True(cam.position.y > P.transform.position.y);
        // The pan holds on Camera_Target at 8 s, and by 8.7 s the second speaker has replaced the
        // first.
        To(8f);
        Assert.Equal(Pos("Camera_Target"), cam.position);
        To(8.7f);
        Assert.True(s2.activeSelf && !s1.activeSelf);
        To(10.4f);
        Assert.Equal("Ha! Look up there. Can you climb that high?", Text("Dialogue_Boss4_Text"));
        // By 15.5 s the player is a camera target again and the camera matches its y.
        To(15.5f);
        Assert.Contains(P.transform, ProCamera2D.Instance.CameraTargets);
        Assert.Equal(P.transform.position.y, cam.position.y);
        // The shake is logged by 17.4 s. The lava sits at its start point until control returns,
        // between 18.1 and 18.3 s.
        To(17.4f);
        Assert.Contains("Shake 2.4 s", log.ToString());
        Assert.Equal("speaker_boss4_1", Sprite("Dialogue_Boss4_Speaker"));
        To(18.1f);
        Assert.False(P.playerStart);
        Assert.Equal(new Vector3(715, -211, 0), Pos("Lava"));

        // The lava rises, faster once the player is more than 120 away, and stops when it dies.
        To(18.3f);
        Assert.True(P.playerStart);
        Assert.Equal("BlackBars_hide", State("Dialogue_Boss4"));
        float y = Pos("Lava").y;
        Host.Frame();
        // The first step is 0.5 per frame. After 0.8 s the step grows to 80/60, about 1.33 per
        // frame.
        Assert.Equal(0.5f, Pos("Lava").y - y, 2);
        Host.Run(0.8f);
        y = Pos("Lava").y;
        Host.Frame();
        Assert.Equal(80f / 60f, Pos("Lava").y - y, 2);
        // This waits for the lava to kill the player and fails if that takes more than 21 s after
        // the trigger.
        while (!P.playerDead)
        {
            Host.Frame();
            Assert.True(Time.time < t0 + 21f);
        }
        y = Pos("Lava").y;
        // After the death the lava does not move for a full second, and it has stopped below y
        // -100.
        Host.Run(1f);
        Assert.Equal(y, Pos("Lava").y);
        Assert.True(y < -100);

        // Revive on level 50: the lava goes back; the next entry only restarts it, up to its target.
        Assert.Equal("", Session.Execute("send Window_Revive ButtonReviveAD"));
        Assert.Equal(new Vector3(715, -211, 0), Pos("Lava"));
        // Lowering Lava_Target to y -180 gives the restarted lava a near stop point, so the end of
        // its climb can be checked.
        O("Lava_Target").transform.position = new Vector3(715, -180, 0);
        Session.Execute("tap 960 540");
        // 1.8 s after the tap the lava is still at its start. 1.5 s later it rests at -180 with
        // lavaMoving false and the player alive.
        Host.Run(1.8f);
        Assert.Equal(new Vector3(715, -211, 0), Pos("Lava"));
        Host.Run(1.5f);
        Assert.True(P.playerStart && !P.playerDead);
        Assert.Equal(-180, Pos("Lava").y, 3);
        Assert.False(DialogueControllerBoss4.Instance.lavaMoving);

        // ShowLifeBar and BossDefeated act on the HUD at once. BossDefeated also opens the doors
        // and disables their collider.
        Session.Execute("send Castle_4 ShowLifeBar");
        Assert.Equal("BossHudShowLifebar", State("Hud_Fight_4"));
        Session.Execute("send Castle_4 BossDefeated");
        Assert.Equal("BossHudHideLifebar", State("Hud_Fight_4"));
        Assert.Equal("door_open", O("Castle_4_Doors").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(O("Castle_4_Doors").GetComponent<BoxCollider2D>().enabled);
        File.Delete(prefs);
    }
}
