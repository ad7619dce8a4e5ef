// Level scenes (build index level + 3): what the level's scene file holds, made in code.
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a level scene from its number: fireball prefab, manager objects, camera, floor, player,
/// spawn point, checkpoint, kill zone and a collectible, then the UI canvas, then Castles.Build for
/// the boss part. Everything is placed from a start x and ground top y chosen per level, and the
/// castle trigger x passed on is start x plus CastleDistance. BuildUI makes the HUD and the hidden
/// windows with Kit.Panel and hands them all to Level_UI. Anim is also used by Castles.
/// </summary>
public static class Level
{
    /// <summary>Distance (units) from the start to the castle trigger, and to the kill zone (3 s and 9 s at speed 100 on castle levels).</summary>
    public const float CastleDistance = 300, KillDistance = 300, KillDistanceCastle = 900;

    public static void Build(int level)
    {
        // Only these four count as castle levels for the kill zone distance. Levels 9 and 41 get
        // Boss_1 from Castles but keep the 300-unit kill zone.
        bool castle = level == 10 || level == 20 || level == 30 || level == 50;
        // Ground height and start x; levels 20 and 50 sit where their cutscenes' own numbers look (arena at 531,-56; lava at 715,-211).
        float y = level == 20 ? -100 : level == 50 ? -120 : 0;
        // For level 50 the start is (400, -120), the trigger x is 700 and the kill zone x is 1300.
        // Every level other than 20 and 50 starts at (0, 0).
        float x = level == 50 ? 400 : 0;

        // The fireball is an 8 by 8 trigger carrying Level_KillPlayer, handed to Level_Manager as
        // prefab_fireball.
        GameObject fireball = Host.Prefab("Fireball");
        fireball.AddComponent<SpriteRenderer>();
        fireball.AddComponent<Level_KillPlayer>();
        Kit.Box(fireball, 8, 8);
        Kit.Add<Level_Manager>(Kit.Obj("Level_Manager", null, x, y + 60), "levelNumber", level, "reviveTime", 5,
            "numberOfFireballsToSpawn", 3, "prefab_fireball", fireball);
        Kit.Add<TimeCounter>(Kit.Obj("TimeCounter"));

        GameObject cam = Kit.Obj("MainCamera", null, x, y + 40);
        // Kit.Obj leaves z at 0, so the camera is moved to z -35, in front of the z 0 objects.
        // Orthographic size 75 shows 150 units of height.
        cam.transform.position = new Vector3(x, y + 40, -35);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 75;

        // The 3000-wide floor is centred at x + 1000, spanning x - 500 to x + 2500. Its 20-unit
        // height puts its top at y, the ground top.
        Kit.Box(Kit.Obj("Floor", null, x + 1000, y - 10), 3000, 20, false);
        // At y + 8, the player's 16 by 16 solid box rests its bottom on the floor top.
        GameObject player = Kit.Obj("Player", null, x, y + 8);
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>().sprite = Kit.Sprite("bunny");
        player.AddComponent<Rigidbody2D>();
        Kit.Box(player, 16, 16, false);
        Kit.Add<Player>(player);

        GameObject gm = Kit.Obj("GameManager");
        Kit.Add<GameManager>(gm, "LevelSpawnPoint", Kit.Obj("StartPoint", gm, x, y + 8).transform);
        Kit.Box(Kit.Add<Checkpoint>(Kit.Obj("Checkpoint", null, x + 100, y + 8), "spawnDirection", 1).gameObject, 8, 60);
        Kit.Box(Kit.Add<Level_KillPlayer>(Kit.Obj("KillZone", null, x + (castle ? KillDistanceCastle : KillDistance), y + 10)).gameObject, 20, 40);

        GameObject item = Kit.Obj("Collectible", null, x + 150, y + 40);
        // Collectible_Sprite is the collectible's only child, so GetChild(0) below is this sprite
        // object.
        Kit.Obj("Collectible_Sprite", item, x + 150, y + 40).AddComponent<SpriteRenderer>().sprite = Kit.Sprite("carrot");
        Kit.Add<CollectibleMovement>(item, "endPoint_1", new Vector3(0, -10, 0), "endPoint_2", new Vector3(0, 10, 0),
            "speed", 20f, "sprite", item.transform.GetChild(0).gameObject);

        // The canvas must exist before Castles.Build, which parents dialogues and fight HUDs under
        // it.
        GameObject ui = BuildUI();
        Castles.Build(level, ui, cam, player, x + CastleDistance, y);
    }

    /// <summary>The level canvas: Level_UI with its HUD and windows.</summary>
    static GameObject BuildUI()
    {
        GameObject ui = Kit.Obj("Level_UI");
        ui.AddComponent<CanvasScaler>();

        // Only the HUD panel starts shown (alpha 1, interactable); the four windows start hidden
        // with alpha 0.
        GameObject hud = Kit.Panel("Level_HUD", ui, true);
        GameObject stars = Anim("HUD_Stars", hud), texts = Anim("HUD_Texts", hud);
        TextMeshProUGUI timer = Kit.Text("HUD_Timer", hud);
        timer.gameObject.AddComponent<Animator>();
        Kit.Add<Level_HUD>(hud, "panel_stars", stars, "panel_texts", texts,
            "star_l", Anim("HUD_Star_L", stars), "star_m", Anim("HUD_Star_M", stars), "star_r", Anim("HUD_Star_R", stars),
            "text_carrots", Kit.Text("HUD_Carrots", texts), "text_coins", Kit.Text("HUD_Coins", texts),
            "text_chicks", Kit.Text("HUD_Chicks", texts, "0<sprite=1>"), "text_timer", timer);

        GameObject gameOver = Kit.Panel("Window_GameOver", ui, false);
        GameObject doubler = Btn("GameOver_Button_Doubler", gameOver).gameObject, other = Btn("GameOver_Button_OtherIAP", gameOver).gameObject;
        Kit.Add<Level_UI_Window_GameOver>(gameOver, "noAdsButton", Btn("GameOver_Button_NoAds", gameOver).gameObject,
            "carrotsDoublerButton", doubler, "otheriAPButton", other,
            "text_carrotsDoublerPrice", Kit.Text("GameOver_DoublerPrice", doubler), "text_otheriAPPrice", Kit.Text("GameOver_OtherIAPPrice", other));

        // The pause window gets no component of its own; only Level_UI holds it.
        GameObject pause = Kit.Panel("Window_Pause", ui, false);

        GameObject revive = Kit.Panel("Window_Revive", ui, false);
        Button byCarrots = Btn("Revive_Button_Carrots", revive), byAD = Btn("Revive_Button_AD", revive);
        Level_UI_Window_Revive window = Kit.Add<Level_UI_Window_Revive>(revive, "text_continuePrice", Kit.Text("Revive_Price", revive),
            "text_carrots", Kit.Text("Revive_Carrots", revive), "slider_time", Kit.Obj("Revive_Timer", revive).AddComponent<Slider>(),
            "button_reviveCarrots", byCarrots, "button_reviveADS", byAD);
        // As the scene wires them: the revive buttons call the window's revives.
        byCarrots.onClick.AddListener(window.ReviveByCarrots);
        byAD.onClick.AddListener(window.ButtonReviveAD);

        GameObject victory = Kit.Panel("Window_Victory", ui, false);
        Kit.Add<Level_UI_Window_Victory>(victory, "text_stars", Kit.Text("Victory_Stars", victory),
            "text_carrots", Kit.Text("Victory_Carrots", victory), "text_chicks", Kit.Text("Victory_Chicks", victory),
            "text_coins", Kit.Text("Victory_Coins", victory));

        // The tap-to-start object has an Animator but no CanvasGroup, so Session.Show lists its
        // text but never lists it as a window.
        GameObject tap = Anim("Window_TapToStart", ui);
        Kit.Text("TapToStart_Text", tap, "Tap to start");

        Kit.Add<Level_UI>(ui, "panel_hud", hud, "panel_gameOver", gameOver, "panel_pause", pause,
            "panel_revive", revive, "panel_victory", victory, "panel_tapToStart", tap);
        return ui;
    }

    /// <summary>
    /// Castles uses this for fight HUDs, lock tiles and dialogue roots.
    /// </summary>
    public static GameObject Anim(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = Kit.Obj(name, parent, x, y);
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>A scene button: it plays the button sound on click.</summary>
    static Button Btn(string name, GameObject parent)
    {
        Button b = Kit.Button(name, parent);
        b.gameObject.AddComponent<GlobalButtonsController>();
        return b;
    }
}
