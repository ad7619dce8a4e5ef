// The persistent objects that the game's first scene holds, made in code and kept across scene loads.
using System.Collections.Generic;
using EngineHost;
using UnityEngine;

/// <summary>
/// Creates, inside Host.Build, the objects the first scene keeps across scene loads, and marks each
/// with DontDestroyOnLoad through Keep. The constants size the lists built here and are read by Map
/// for waypoints, skin sprites and debug texts. Saving fills SavingScript's price and unlock lists
/// with Fill, and Sound gives SoundManager its event paths. Message, Reward and StoreWindow build
/// hidden root panels whose texts and buttons are set by field name. Map's skin view finds the
/// Store made here, so this must run before a scene opens, as Session.Boot does.
/// </summary>
public static class Persistent
{
    // Sizes the scene builders share: levels 0..50, worlds (locks 0..5), skins, crowns (achievements 0..27).
    public const int Levels = 51, Worlds = 6, Skins = 4, Crowns = 28;

    public static void Build()
    {
        Host.Build(() =>
        {
            Keep(Saving());
            Keep(Sound());
            Keep(Kit.Add<IAPController>(Kit.Obj("IAPController"),
                "standardPrices", new List<float> { 0.99f, 2.99f, 1.99f }).gameObject);
            Keep(Kit.Add<ADSController>(Kit.Obj("ADSController")).gameObject);
            Keep(Kit.Add<LoadingScreenControlller>(Kit.Obj("LoadingScreenControlller")).gameObject);
            Keep(Message());
            Keep(Reward());
            Keep(StoreWindow());
            Keep(Kit.Add<SystemAchievements>(Kit.Obj("SystemAchievements")).gameObject);
            Keep(Kit.Add<GA_Init>(Kit.Obj("GA_Init")).gameObject);
        });
    }

    /// <summary>
    /// Each object passed is a root (created with no parent), so the whole object and its children
    /// survive scene loads.
    /// </summary>
    static void Keep(GameObject go)
    {
        Object.DontDestroyOnLoad(go);
    }

    /// <summary>
    /// Returns value(i) for i from 0 to count - 1; for example, Fill(3, l =&gt; 50 * l) gives [0,
    /// 50, 100].
    /// </summary>
    static List<int> Fill(int count, System.Func<int, int> value)
    {
        List<int> l = new List<int>();
        for (int i = 0; i < count; i++) l.Add(value(i));
        return l;
    }

    /// <summary>
    /// unlockPrice has Levels + 2 = 53 entries, so index completedLvls + 1 stays in range up to 51;
    /// level 10 costs 500. revivePrice uses integer division: levels 0-4 cost 5, level 12 costs 7
    /// and level 50 costs 15. Only world 0 and skin 0 start unlocked, and skin 0 costs 0.
    /// </summary>
    static GameObject Saving()
    {
        // unlockPrice is read by level number (the tapped waypoint's, and completedLvls + 1).
        return Kit.Add<SavingScript>(Kit.Obj("SavingScript"),
            "unlockPrice", Fill(Levels + 2, l => 50 * l),
            "revivePrice", Fill(Levels, l => 5 + l / 5),
            "skinsPrices", new List<int> { 0, 300, 600, 1000 },
            "unlockedLocks", Fill(Worlds, w => w == 0 ? 1 : 0),
            "unlockedSkins", Fill(Skins, s => s == 0 ? 1 : 0),
            "crownsUnlocked", Fill(Crowns, c => 0),
            "crownsCollected", Fill(Crowns, c => 0)).gameObject;
    }

    static GameObject Sound()
    {
        // Each event goes to the bus of its first folder: bus:/SFX and bus:/MUSIC, as SoundManager mutes them.
        SoundManager s = Kit.Add<SoundManager>(Kit.Obj("SoundManager"));
        string[] sfx = { "ui_button", "player_jump1", "player_jump2", "collect_carrot", "collect_star", "collect_coin",
            "animation_cage", "player_death", "level_end", "enemy_death", "counter_coin", "drop_counter_coin",
            "counter_icon", "drop_counter_icon", "scene_transition_in", "scene_transition_out", "scene_transition2_in",
            "scene_transition2_out", "player_turn", "checkpoint", "tutorial_sign", "portal", "spring", "lever",
            "ui_stars_fill_up", "bumper", "map_pickLevel", "player_movement_map", "player_slide" };
        // Each name becomes a field s_NAME holding event:/SFX/NAME, e.g. s_ui_button =
        // event:/SFX/ui_button. The music names become m_NAME with event:/MUSIC/NAME.
        foreach (string e in sfx) Host.Set(s, "s_" + e, "event:/SFX/" + e);
        foreach (string m in new[] { "music_menu", "music_maps", "music_gameplay" }) Host.Set(s, "m_" + m, "event:/MUSIC/" + m);
        return s.gameObject;
    }

    static GameObject Message()
    {
        // The panel starts hidden (alpha 0, no raycasts) and has no parent, so Keep can keep it
        // across loads.
        GameObject w = Kit.Panel("MessageSystem", null, false);
        Kit.Add<MessageSystem>(w,
            "text_title", Kit.Text("Text_MessageTitle", w),
            "text_message", Kit.Text("Text_MessageText", w),
            "button_close", Kit.Button("Button_MessageClose", w).gameObject);
        return w;
    }

    static GameObject Reward()
    {
        GameObject w = Kit.Panel("RewardWindow", null, false);
        Kit.Add<RewardWindow>(w,
            "text_title", Kit.Text("Text_RewardTitle", w),
            "text_desc", Kit.Text("Text_RewardDesc", w),
            "image_icon", Kit.Image("Image_RewardIcon", w),
            "icons", new[] { Kit.Sprite("iap_coin_pack_1"), Kit.Sprite("iap_coin_pack_2"), Kit.Sprite("iap_special_offer_coins_1"),
                Kit.Sprite("iap_remove_ads"), Kit.Sprite("iap_carrots_doubler") });
        return w;
    }

    static GameObject StoreWindow()
    {
        GameObject w = Kit.Panel("Store", null, false);
        List<object> f = new List<object>();
        // Each of the twelve names t gives a field text_t and a text object Text_Store_t, e.g.
        // text_amount_0 and Text_Store_amount_0. f holds them as name, value pairs for Kit.Add.
        foreach (string t in new[] { "amount_0", "amount_1", "amount_2", "amount_3", "amount_4_0", "amount_4_1",
            "price_pack_2", "price_pack_3", "price_noADS", "price_special", "percentOff", "specialOfferTitle" })
        {
            f.Add("text_" + t);
            f.Add(Kit.Text("Text_Store_" + t, w));
        }
        // The ad buttons are passed as Button components, and the image and pack entries as
        // GameObjects.
        f.AddRange(new object[] {
            "pack_amount_0", 50, "pack_amount_1", 20, "pack_amount_2", 500, "pack_amount_3", 1500,
            "pack_amount_4_coins", 1000, "pack_amount_4_carrots", 100,
            "adButton", Kit.Button("Button_Store_Ad", w), "adButton2", Kit.Button("Button_Store_Ad2", w),
            "img_ad", Kit.Obj("Image_Store_Ad", w), "img_dots", Kit.Obj("Image_Store_Dots", w),
            "img_ad_2", Kit.Obj("Image_Store_Ad2", w), "img_dots_2", Kit.Obj("Image_Store_Dots2", w),
            "pack_remove_ads", Kit.Obj("Store_Pack_RemoveAds", w) });
        Kit.Add<Store>(w, f.ToArray());
        return w;
    }
}
