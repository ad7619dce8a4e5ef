// Scene 2, the map, as its scene file would hold it: the 51 level waypoints on a Bezier curve (6 worlds),
// the character, the HUD and every window Menu_LvlSelection reads, the skins view, the debug panel.
// World: waypoint n at x -1000 + 40n on a wave, camera size 126 (16:9) at y 0, scrolling x -800..800.
// UI: the canvas sits at (0, 0), so a UI object's position is its screen pixel.
using System.Collections.Generic;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Map
{
    // Worlds (one lock each): levels 0-1, 2-10, 11-20, 21-30, 31-40, 41-50; castles end worlds 1, 2, 3 and 5.
    static readonly int[] WorldLast = { 1, 10, 20, 30, 40, 50 };

    public static Vector3 Waypoint(int n)
    {
        return new Vector3(-1000 + 40 * n, -30 + 45 * Mathf.Sin(0.5f * n), 0);
    }

    static int World(int n)
    {
        int w = 0;
        while (n > WorldLast[w]) w++;
        return w;
    }

    public static void Build()
    {
        // Made first so that its Start places the character before the camera's Start looks for it.
        GameObject selection = Kit.Obj("Menu_LvlSelection");

        // The waypoints come before the character: a tap goes to the last created collider under it.
        GameObject[] waypoints = new GameObject[Persistent.Levels];
        BezierCurve.Anchor[] anchors = new BezierCurve.Anchor[Persistent.Levels];
        for (int n = 0; n < waypoints.Length; n++)
        {
            Vector3 p = Waypoint(n);
            waypoints[n] = Kit.Obj("Waypoint_" + n, null, p.x, p.y);
            waypoints[n].tag = "menu_waypoint";
            Kit.Box(waypoints[n], 16, 16);
            Kit.Add<Menu_WaypointController>(waypoints[n], "lvlNumber", n, "worldNumber", World(n));
            anchors[n] = new BezierCurve.Anchor { position = p, handleIn = new Vector3(-13, 0, 0), handleOut = new Vector3(13, 0, 0) };
        }
        GameObject curve = Kit.Obj("BezierCurve");
        Kit.Add<BezierCurve>(curve, "anchors", anchors);
        Kit.Add<Menu_WaypointStorage>(Kit.Obj("Menu_WaypointStorage"), "waypoints", waypoints);
        GameObject hand = Pointer("Hand", Waypoint(0));
        GameObject hand2 = Pointer("Hand2", Waypoint(WorldLast[0] + 1));

        // The character: child 0 its dust, child 1 its sprite; its small trigger box sits below its feet, clear of
        // the waypoint's centre, so a tap there reaches the waypoint.
        GameObject bunny = Kit.Obj("Bunny");
        Kit.Obj("Bunny_Dust", bunny).AddComponent<ParticleSystem>();
        GameObject sprite = Village.Anim(Kit.Obj("Bunny_Sprite", bunny));
        sprite.AddComponent<SpriteRenderer>();
        Kit.Add<PlayerSpriteAnimationHelper>(sprite, "sheets", Kit.Sprites("player_skin_", Persistent.Skins));
        Kit.Add<Rigidbody2D>(bunny, "gravityScale", 0f);
        Kit.Box(bunny, 4, 4).offset = new Vector2(0, -6);
        Kit.Add<Menu_BunnyController>(bunny, "bunnyYPosOnWaypoint", 0f, "bunnyYPosOnCurve", 0f,
            "particle_object", bunny.transform.GetChild(0).gameObject);

        Camera cam = Village.MenuCamera(126f, true, -800f, 800f, bunny);
        Color sky = new Color(0.55f, 0.8f, 1f, 1f);
        cam.backgroundColor = sky;

        GameObject canvas = Kit.Obj("MapCanvas");
        GameObject panel = Kit.Panel("Panel_LvlSelect", canvas, true);
        GameObject hud = Kit.Panel("HUD_Buttons", panel, true);
        GameObject home = Button("Button_Home", hud, 120, 960);
        home.AddComponent<ImageFlasher>();
        GameObject dotInfo = Village.Ui(Kit.Image("Dot_Info", home).gameObject, 170, 1010);
        TextMeshProUGUI queue = Village.UiText("Text_ChicksInQueue", home, 120, 870);
        GameObject noAds = Button("Button_NoAds", hud, 1800, 960);
        GameObject dotAchievements = Village.Ui(Kit.Image("Dot_Achievements", hud).gameObject, 1840, 820);
        GameObject dotTimers = Village.Ui(Kit.Image("Dot_Timers", hud).gameObject, 1840, 680);
        TextMeshProUGUI coins = Village.UiText("Text_MapCoins", panel, 1300, 1030);
        TextMeshProUGUI stars = Village.UiText("Text_MapStars", panel, 1550, 1030);
        GameObject play = Button("Button_Play", panel, 960, 150);

        GameObject unlock = Kit.Panel("Window_UnlockLvl", canvas, false);
        Kit.Add<Menu_WindowUnlockLvl>(unlock, "text_price", Village.UiText("Text_UnlockPrice", unlock, 960, 540));
        GameObject exit = Kit.Panel("Window_Exit", canvas, false);
        exit.AddComponent<Menu_UI_Window_Exit>();
        Kit.Panel("Window_Settings", canvas, false).AddComponent<Menu_Window_Settings>();
        Kit.Panel("Window_Achievements", canvas, false).AddComponent<AchievementPanel>();
        Kit.Panel("Window_Timers", canvas, false).AddComponent<Menu_UI_Window_TImers>();
        Kit.Panel("Window_Gift", canvas, false).AddComponent<Menu_UI_Window_Gift>();

        GameObject icon = Host.Prefab("ChickIcon");
        Village.Ui(icon, 0, 0);
        icon.AddComponent<Image>();
        Kit.Add<ChickIconAddEffect>(icon, "radius", 80f, "smoothTime_1", 0.2f, "maxSpeed_1", 3000f, "deltaTime_1", 1f / 60f,
            "smoothTime_2", 0.3f, "maxSpeed_2", 4000f, "deltaTime_2", 1f / 60f);

        Skins(cam, panel, Kit.Panel("Panel_SkinSelect", canvas, false), sky);

        GameObject debug = Kit.Obj("DebugFunctions", canvas);
        List<object> texts = new List<object> { "text_completed_lvls", Village.UiText("Text_Debug_CompletedLvls", debug, 150, 700) };
        for (int l = 0; l < Persistent.Worlds; l++)
            texts.AddRange(new object[] { "text_unlocked_lock_" + l, Village.UiText("Text_Debug_Lock_" + l, debug, 150, 650 - 50 * l) });
        Kit.Add<DebugFunctions>(debug, texts.ToArray());
        Kit.Obj("Notifications").AddComponent<Notifications>();

        Kit.Add<Menu_LvlSelection>(selection, "curveObject", curve, "bunny", bunny, "window_unlock", unlock,
            "prefab_chick_icon", icon, "panel_levelSelect", panel, "button_home", home, "button_play", play,
            "button_noads", noAds, "dot_info", dotInfo, "hand", hand, "hand2", hand2, "dot_achivements", dotAchievements,
            "dot_timers", dotTimers, "hud_buttons", hud, "sprite_homeButton_d", Kit.Sprite("button_home_d"),
            "sprite_homeButton_n", Kit.Sprite("button_home_n"), "exitWindow", exit, "duration", 50f,
            "text_coins", coins, "text_stars", stars, "text_chicksInQueue", queue);
    }

    // The skins view lies below the map: the camera moves down to y -190 and zooms to 75 (105 when narrower).
    // Skins are 30 units apart in SkinsContainer, which follows the camera's x with this object.
    static void Skins(Camera cam, GameObject lvlPanel, GameObject skinPanel, Color sky)
    {
        GameObject go = Kit.Obj("Menu_Skin_Selection", null, 0, -160);
        GameObject logo = Village.Anim(Village.Ui(Kit.Image("Skin_Logo", skinPanel).gameObject, 960, 900));
        GameObject check = Village.Ui(Kit.Image("Icon_Checkmark", skinPanel).gameObject, 960, 200);
        Kit.Add<Menu_Skin_Selection>(go, "cam_go", cam.gameObject, "menu_lvlSelection", lvlPanel, "menu_skinSelection", skinPanel,
            "menu_Store", Object.FindObjectOfType<Store>().gameObject, "skinsContainer", Kit.Obj("SkinsContainer", go, 52.2f, -192.02f),
            "pos_cam_lvlSel", new Vector3(0, 0, -10), "pos_cam_skinSel", new Vector3(0, -190, -10),
            "size_cam_lvlSel", 126f, "size_cam_skinSel", 75f, "color_sky_lvlSelect", sky,
            "color_sky_skinSelect", new Color(0.3f, 0.5f, 0.8f, 1f), "camSpeed", 300f, "camZoomSpeed", 10f, "colorChangeSpeed", 3f,
            "sprites_logo", Kit.Sprites("skin_logo_", Persistent.Skins), "logo", logo,
            "text_button_buy", Village.UiText("Text_SkinBuyButton", skinPanel, 960, 200),
            "text_price", Village.UiText("Text_SkinPrice", skinPanel, 960, 150),
            "text_coins", Village.UiText("Text_SkinCoins", skinPanel, 1550, 1030), "icon_checkmark", check);
    }

    static GameObject Button(string name, GameObject parent, float x, float y)
    {
        GameObject b = Village.Ui(Kit.Button(name, parent).gameObject, x, y);
        b.AddComponent<GlobalButtonsController>();
        return b;
    }

    // A pointing hand above a waypoint, hidden until Menu_LvlSelection shows it.
    static GameObject Pointer(string name, Vector3 at)
    {
        GameObject h = Kit.Obj(name, null, at.x, at.y + 20);
        h.AddComponent<SpriteRenderer>();
        h.SetActive(false);
        return h;
    }
}
