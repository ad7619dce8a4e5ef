// The level scenes' boss parts: Boss_1 (levels 9, 41) and castles 1-4 (levels 10, 20, 30, 50), made in code.
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the boss part of a level from its number, placing everything relative to the castle
/// trigger x and ground top y that Level.Build passes in. Each branch makes sprite objects, wires
/// them into a cutscene or dialogue component by field name through Kit.Add and Host.Set, and adds
/// the camera components that level uses. Trigger, Sprite and Dialogue are the shared pieces: the
/// entrance collider, a SpriteRenderer with a named sprite, and a canvas dialogue with its text
/// keys. Levels other than 9, 10, 20, 30, 41 and 50 get nothing from here.
/// </summary>
public static class Castles
{
    /// <summary>x: the castle trigger's x; y: the ground's top.</summary>
    public static void Build(int level, GameObject ui, GameObject cam, GameObject player, float x, float y)
    {
        if (level == 9 || level == 41)
        {
            // Boss_1 lies 400 units behind the trigger x and has no trigger or cutscene. For level
            // 9 (start x 0, trigger x 300) it sits at (-100, 16).
            Sprite(Kit.Obj("Boss_1", null, x - 400, y + 16), "boss_1").AddComponent<Boss_1>();
        }
        else if (level == 10 || level == 30)
        {
            GameObject boss = Sprite(Kit.Obj(level == 10 ? "Boss_Castle1" : "Boss_Castle3", null, x + 200, y + 20), "boss");
            boss.SetActive(false);
            // n is 1 for level 10 and 3 for level 30, naming Castle_1 or Castle_3.
            int n = level / 10;
            GameObject bars = level == 10 ? Dialogue<DialogueControllerBoss1>(ui, 1, 4) : Dialogue<DialogueControllerBoss3>(ui, 3, 4);
            GameObject castle = Trigger("Castle_" + n, x, y);
            if (level == 10)
                Kit.Add<CutScene_lvl_1_castle>(castle, "blackBars", bars, "boss", boss);
            else
                Kit.Add<CutScene_lvl_3_castle>(castle, "blackBars", bars, "boss", boss);
            cam.AddComponent<ProCamera2DShake>();
        }
        else if (level == 20)
        {
            GameObject worm = Sprite(Kit.Obj("Worm", null, x + 400, y + 16), "worm");
            Kit.Add<WormEnemy>(worm, "MaxRun", 140f);
            // The doors start with the open sprite and a solid (non-trigger) 10 by 60 box, 30
            // units before the trigger. The cutscene gets both door sprites to swap between.
            GameObject doors = Sprite(Kit.Obj("Castle_2_Doors", null, x - 30, y + 30), "door_open");
            Kit.Box(doors, 10, 60, false);
            List<GameObject> tiles = new List<GameObject>();
            // Three lock tiles sit 16 units apart. On level 20 (trigger x 300, ground -100) they
            // are at x 850, 866 and 882, y -92.
            for (int i = 0; i < 3; i++)
                tiles.Add(Level.Anim("LockTile_" + i, null, x + 550 + 16 * i, y + 8));
            // The level-2 dialogue has two text keys, and its object is not handed to the
            // cutscene, unlike the other castles' black bars.
            Dialogue<DialogueControllerBoss2>(ui, 2, 2);
            Kit.Add<Cutscene_lvl_2_castle>(Trigger("Castle_2", x, y), "boss", worm, "doors", doors,
                "sprite_door_open", Kit.Sprite("door_open"), "sprite_door_closed", Kit.Sprite("door_closed"),
                "hud_fight", Level.Anim("Hud_Fight_2", ui), "lockTiles", tiles);
            cam.AddComponent<PixelCameraController>();
        }
        else if (level == 50)
        {
            GameObject hud = Level.Anim("Hud_Fight_4", ui);
            Slider slider = Kit.Add<Slider>(Kit.Obj("Hud_Fight_4_Health", hud), "m_MaxValue", 100f);
            GameObject boss = Sprite(Kit.Obj("Boss_4", null, x + 300, y + 30), "boss_4");
            Kit.Add<Health>(boss, "health", 100f);
            Kit.Add<HealthSliderController>(boss, "sliderHealth", slider);
            // The doors start closed and sit past the kill zone. For level 50 (trigger x 700) they
            // are at x 1700, y -90.
            GameObject doors = Sprite(Kit.Obj("Castle_4_Doors", null, x + Level.KillDistanceCastle + 100, y + 30), "door_closed");
            Kit.Box(doors, 10, 60, false);

            // ResetLava puts the lava back at (715, -211); its top lies below the ground there.
            GameObject lava = Kit.Obj("Lava", null, 715, -211);
            Kit.Box(lava, 3000, 40);
            lava.AddComponent<Level_KillPlayer>();
            GameObject camTarget = Kit.Obj("Camera_Target", null, x + 60, y + 220);
            // Kit.Obj sets z to 0, so the main camera's z of -35 is set here: (760, 100, -35) on
            // level 50.
            camTarget.transform.position = new Vector3(x + 60, y + 220, -35);

            GameObject bars = Dialogue<DialogueControllerBoss4>(ui, 4, 4);
            // Dialogue fills only the first speaker and text. So the second speaker and text, and
            // the lava and camera links, are set on the controller afterwards by name.
            GameObject speaker2 = Kit.Image("Dialogue_Boss4_Speaker2", bars).gameObject;
            Kit.Add<CutScene_lvl_4_castle>(Trigger("Castle_4", x, y), "blackBars", bars, "hud_fight", hud,
                "doors", doors, "sprite_door_open", Kit.Sprite("door_open"));
            DialogueControllerBoss4 d = bars.GetComponent<DialogueControllerBoss4>();
            Host.Set(d, "go_image_speaker_2", speaker2);
            Host.Set(d, "text_dialogue_2", Kit.Text("Dialogue_Boss4_Text2", bars));
            Host.Set(d, "lavaSpeed", 30f);
            Host.Set(d, "cameraSpeed", 50f);
            Host.Set(d, "lavaTarget", Kit.Obj("Lava_Target", null, 715, y + 60));
            Host.Set(d, "lavaObject", lava);
            Host.Set(d, "cameraObject", cam);
            Host.Set(d, "cameraTarget", camTarget);
            Host.Set(d, "player", player);

            Kit.Add<ProCamera2D>(cam).CameraTargets.Add(player.transform);
            cam.AddComponent<ProCamera2DShake>();
        }
    }

    /// <summary>The castle entrance: a trigger the running player enters.</summary>
    static GameObject Trigger(string name, float x, float y)
    {
        // The 20 by 80 trigger is centred 40 above the ground top, so it spans from the ground up
        // to 80 units.
        GameObject go = Kit.Obj(name, null, x, y + 40);
        Kit.Box(go, 20, 80);
        return go;
    }

    static GameObject Sprite(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = Kit.Sprite(sprite);
        return go;
    }

    /// <summary>A boss dialogue on the canvas: its Animator drives the black bars; a portrait and a text.</summary>
    static GameObject Dialogue<T>(GameObject ui, int boss, int lines) where T : Component
    {
        // T must have the fields named below, since Kit.Add sets them by name. For boss 3 with 4
        // lines, the texts are cutscene_boss_3_0 to cutscene_boss_3_3 and the two speaker sprites
        // are speaker_boss3_0 and speaker_boss3_1.
        GameObject go = Level.Anim("Dialogue_Boss" + boss, ui);
        List<string> texts = new List<string>();
        for (int i = 0; i < lines; i++)
            texts.Add("cutscene_boss_" + boss + "_" + i);
        Kit.Add<T>(go, "go_image_speaker", Kit.Image("Dialogue_Boss" + boss + "_Speaker", go).gameObject,
            "text_dialogue", Kit.Text("Dialogue_Boss" + boss + "_Text", go), "texts", texts,
            "sprites_speaker", new List<Sprite>(Kit.Sprites("speaker_boss" + boss + "_", 2)));
        return go;
    }
}
