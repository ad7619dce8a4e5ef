// Scene 1, the village and menu, as its scene file would hold it: the HUD and popups, the buildings with their
// diamonds, the chicks' prefabs, the Floor, the menu camera and the intro cutscene.
// World: the ground's top is y -115 (where the scripts put chicks), camera size 274 at (0, 0).
// UI: the canvases sit at (0, 0), so a UI object's position is its screen pixel.
using System.Collections.Generic;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Village
{
    const float Ground = -115f;

    // Each building: x, level (0 = not built), chick capacity.
    static readonly int[,] Buildings = { { -300, 1, 3 }, { -100, 2, 4 }, { 100, 0, 5 }, { 300, 1, 2 }, { 650, 3, 3 } };

    public static void Build()
    {
        // Size 274 is CameraMovementMenu's cameraMinSize; a swipe steps the camera between points -3..3, 150 apart.
        MenuCamera(274f, false, -450f, 450f, null);
        GameObject floor = Kit.Obj("Floor", null, 0, Ground - 5);
        floor.tag = "Floor";
        Kit.Box(floor, 3000, 10, false);

        GameObject ui = Kit.Obj("Idle_UI");
        TextMeshProUGUI coins = UiText("Text_Coins", ui, 200, 1030);
        TextMeshProUGUI carrots = UiText("Text_Carrots", ui, 450, 1030);
        TextMeshProUGUI food = UiText("Text_Food", ui, 700, 1030);
        Kit.Add<Idle_UI>(ui, "text_coins", coins, "text_carrots", carrots, "text_food", food,
            "text_chicks", UiText("Text_Chicks", ui, 950, 1030));

        List<Idle_HouseController> houses = new List<Idle_HouseController>();
        for (int i = 0; i < Buildings.GetLength(0); i++)
            houses.Add(Building(i, Buildings[i, 0], Buildings[i, 1], Buildings[i, 2], ui));
        Kit.Add<Idle_Controller>(Kit.Obj("Idle_Controller"), "buildings", houses, "chicks", new List<Idle_ChickController>(),
            "prefab_chick", ChickPrefab(), "prefab_heart", Anim(Host.Prefab("Heart")));

        Popup<CarrotPopup>("CarrotPopup", ui, 960, 600, carrots.gameObject);
        Popup<FoodPopup>("FoodPopup", ui, 960, 480, food.gameObject);
        Kit.Add<Idle_HandGetFood>(Ui(Kit.Image("Hand_GetFood", ui, "hand").gameObject, 960, 300));
        Kit.Add<Menu_GetDiamondsWindow>(Ui(Kit.Panel("Window_GetDiamonds", ui, true), 960, 700));

        GameObject menuChick = Ui(Kit.Obj("ChickMenu", ui), 1700, 300);
        GameObject menuChickImage = Ui(Kit.Image("ChickMenu_Image", menuChick, "menu_chick").gameObject, 1700, 100);
        Kit.Add<ChickMenuController>(menuChick, "image", menuChickImage, "origPos", new Vector2(0, -200),
            "endPos", new Vector2(0, 0), "smoothTime", 0.5f, "canMove", true);

        Intro(floor);
    }

    /// <summary>The menu camera (orthographic, tagged MainCamera) with CameraMovementMenu, and the EventSystem.</summary>
    internal static Camera MenuCamera(float size, bool smooth, float left, float right, GameObject bunny)
    {
        GameObject go = Kit.Obj("MainCamera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        Kit.Add<CameraMovementMenu>(go, "cameraOffsetLEFT", left, "cameraOffsetRIGHT", right, "camYPos", 0f,
            "moveSmoothly", smooth, "SmoothTime", 0.5f, "swipeSpeed", 5f, "instantSpeed", 400f, "cameraStep", 150f,
            "bunny", bunny);
        Kit.Add<EventSystem>(Kit.Obj("EventSystem"));
        return cam;
    }

    /// <summary>A UI object: a RectTransform at screen pixel (x, y).</summary>
    internal static GameObject Ui(GameObject go, float x, float y)
    {
        go.AddComponent<RectTransform>();
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    internal static TextMeshProUGUI UiText(string name, GameObject parent, float x, float y, string text = "")
    {
        TextMeshProUGUI t = Kit.Text(name, parent, text);
        Ui(t.gameObject, x, y);
        return t;
    }

    internal static GameObject Anim(GameObject go)
    {
        go.AddComponent<Animator>();
        return go;
    }

    // A building stands on the ground (box 120 x 100, tapped for its diamonds); a built one has a diamond
    // above it; its coin popups wait inactive on the canvas.
    static Idle_HouseController Building(int i, float x, int lvl, int capacity, GameObject ui)
    {
        GameObject b = Kit.Obj("Building_" + i, null, x, Ground + 50);
        Kit.Box(b, 120, 100);
        CoinPopup[] popups = new CoinPopup[3];
        for (int k = 0; k < popups.Length; k++)
        {
            popups[k] = Popup<CoinPopup>("CoinPopup_" + i + "_" + k, ui, 0, 0, null);
            popups[k].gameObject.SetActive(false);
        }
        Idle_HouseController house = Kit.Add<Idle_HouseController>(b, "lvl", lvl, "chicks_capacity", capacity, "coinPopups", popups);
        b.AddComponent<TouchCheck_building>();
        if (lvl > 0)
        {
            GameObject holder = Kit.Obj("Diamond_" + i, b, x, Ground + 130);
            GameObject diamond = Anim(Kit.Obj("DiamondIcon_" + i, holder, x, Ground + 130));
            Kit.Box(diamond, 30, 30);
            Kit.Add<Idle_DiamondController>(diamond, "controller", b);
        }
        return house;
    }

    // A reward popup (screen space): out to a ring of 60..120 px, about 0.8 s wait, then a curve to its counter.
    static T Popup<T>(string name, GameObject ui, float x, float y, GameObject target) where T : Component
    {
        GameObject go = Ui(Kit.Image(name, ui, name).gameObject, x, y);
        return Kit.Add<T>(go, "target", target, "amountInOnePopup", 5, "radiusMin", 60f, "radiusMax", 120f,
            "height_min", 0.2f, "height_max", 0.4f, "phase1_speed", 1f, "phase2_startSpeed", 0f, "phase2_speed_step", 0.5f,
            "smoothTime_1", 0.15f, "maxSpeed_1", 4000f, "deltaTime_1", 1f / 60f);
    }

    // The village chick: feet at its pivot, body box above them, a ground check at the feet, a heart above.
    // Held still (FreezeAll) until ActivateChick frees it 1 s after Start.
    static GameObject ChickPrefab()
    {
        GameObject chick = Host.Prefab("Chick");
        GameObject heart = Anim(Kit.Obj("Chick_Heart", chick, 0, 14));
        heart.SetActive(false);
        GameObject check = Kit.Obj("Chick_GroundCheck", chick);
        Chick(chick, check);
        check.AddComponent<Idle_ChickGroundCheck>();
        Kit.Add<Idle_ChickController>(chick, "heart", heart, "move_speed", 15f, "fly_height", 40f);
        return chick;
    }

    static void Chick(GameObject chick, GameObject groundCheck)
    {
        chick.AddComponent<SpriteRenderer>();
        chick.AddComponent<Animator>();
        Kit.Add<Rigidbody2D>(chick, "gravityScale", 8f, "constraints", RigidbodyConstraints2D.FreezeAll);
        Kit.Box(chick, 8, 8, false).offset = new Vector2(0, 4);
        Kit.Box(groundCheck, 4, 2);
    }

    // The intro: its canvas (black bars, portraits with their texts) and scenes 0..8, all hidden until StartIntro.
    // Scene 8 holds the running bunny with its dust, the chick mom and two cutscene chicks landing on the Floor.
    static void Intro(GameObject floor)
    {
        GameObject intro = Kit.Obj("Cutscene_intro");
        GameObject canvas = Kit.Obj("Intro_Canvas", intro);
        GameObject bars = Anim(Kit.Obj("Intro_BlackBars", canvas));
        GameObject left = Ui(Kit.Image("Intro_SpeakerLeft", canvas).gameObject, 250, 220);
        GameObject right = Ui(Kit.Image("Intro_SpeakerRight", canvas).gameObject, 1670, 220);
        TextMeshProUGUI textLeft = UiText("Text_IntroLeft", left, 700, 220);
        TextMeshProUGUI textRight = UiText("Text_IntroRight", right, 1220, 220);

        List<GameObject> scenes = new List<GameObject>();
        for (int s = 0; s <= 8; s++) scenes.Add(Kit.Obj("Intro_Scene_" + s, intro));
        GameObject background = Kit.Obj("Intro_Scene7_Background", scenes[7]);
        background.AddComponent<SpriteRenderer>();
        GameObject bunny = Anim(Kit.Obj("Intro_Bunny", scenes[8], -200, Ground));
        Kit.Obj("Intro_BunnyDust", bunny, -200, Ground).AddComponent<ParticleSystem>();
        GameObject mom = Anim(Kit.Obj("Intro_ChickMom", scenes[8], 150, Ground));
        for (int c = 0; c < 2; c++)
        {
            GameObject chick = Kit.Obj("Intro_Chick_" + c, scenes[8], 60 + 80 * c, Ground + 60);
            GameObject check = Kit.Obj("Intro_ChickGroundCheck_" + c, chick, 60 + 80 * c, Ground + 60);
            Chick(chick, check);
            Kit.Add<CutsceneChickGroundCheck>(check, "floor", floor);
            Kit.Add<CutsceneChickController>(chick, "actual_target", mom, "move_speed", 15f, "fly_height", 40f);
        }

        Kit.Add<Cutscene_intro>(intro, "canvas", canvas, "blackBars", bars, "go_image_speaker_left", left,
            "go_image_speaker_right", right, "scene_8_bunny", bunny, "scene_8_bunnyParticle", bunny.transform.GetChild(0).gameObject,
            "scene_7_background", background, "scene_8_chick_mom", mom, "text_dialogue_left", textLeft,
            "text_dialogue_right", textRight, "texts", new List<string>(),
            "sprites_speaker_left", new List<Sprite>(Kit.Sprites("intro_speaker_left_", 3)),
            "sprites_speaker_right", new List<Sprite>(Kit.Sprites("intro_speaker_right_", 2)), "scenes", scenes);
        canvas.SetActive(false);
        foreach (GameObject s in scenes) s.SetActive(false);
    }
}
