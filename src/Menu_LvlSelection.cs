/*
 * Runs the level-selection map. It loads save data and places the bunny on a Bezier path at the
 * saved progress. Each frame it walks the bunny toward the target level, while
 * Menu_BunnyController reports which waypoint was reached. It refreshes the coin, star and chick
 * counters, notification dots, tutorial hands and home-button sprite from SavingScript, and sizes
 * the camera by aspect ratio. Escape closes the first open window in a fixed order, or opens the
 * exit window. The play and back buttons save, then pass a scene index to the loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class Menu_LvlSelection : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their Start methods, which run after every
    /// Awake. A later instance simply replaces it.
    /// </summary>
    private static Menu_LvlSelection instance = null;
    public static Menu_LvlSelection Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField] GameObject curveObject;
    [SerializeField] GameObject bunny;
    [SerializeField] GameObject window_unlock;
    [SerializeField] GameObject prefab_chick_icon;
    [SerializeField] GameObject panel_levelSelect;
   public ImageFlasher imageFlasher_homeButton;
    CanvasGroup cg_hud_buttons;

    public GameObject button_home;
    public GameObject button_play;
    public GameObject button_noads;

    public GameObject dot_info;
    public GameObject hand;
    public GameObject hand2;
    public GameObject message_small_village;


    public GameObject dot_achivements;
    public GameObject dot_timers;

    public GameObject hud_buttons;

    List<GameObject> chicks_icons;

    public Sprite sprite_homeButton_d;
    public Sprite sprite_homeButton_n;

    SavingScript savingScript;
    SoundManager soundManager;
    BezierCurve bezierCurve;
    Menu_BunnyController menu_BunnyController;
    Menu_WaypointStorage menu_WaypointStorage;
    LoadingScreenControlller loadingScreenController;
    Menu_WindowUnlockLvl menu_WindowUnlockLvl;
    Menu_UI_Window_Exit menu_ui_exit;
    public GameObject exitWindow;

    public float duration;
    float speedMultiplier = 1;

    /// <summary>
    /// Cleared by the play buttons so the bunny stops following the curve while the level loads.
    /// </summary>
    bool canMove = true;
    bool fastMoving = true;

    /// <summary>
    /// Open-window flags, set here and by other windows (the skins panel sets skinsPanelOpen). The
    /// Escape handler in Update reads them.
    /// </summary>
    public bool unlockLvlWindowShowed;
    public bool settingsWindowShowed;
    public bool storeWindowShowed;
    public bool achievementWindowShowed;
    public bool timersWindowShowed;
    public bool skinsPanelOpen;
    public bool giftPanelOpen;
    public bool exitPanelOpen;
    public bool messagePanelOpen;

    [SerializeField] TextMeshProUGUI text_coins;
    [SerializeField] TextMeshProUGUI text_stars;
    [SerializeField] TextMeshProUGUI text_chicksInQueue;


    private void Awake()
    {
        instance = this;
        bezierCurve = curveObject.GetComponent<BezierCurve>();
        menu_BunnyController = bunny.GetComponent<Menu_BunnyController>();
        menu_WindowUnlockLvl = window_unlock.GetComponent<Menu_WindowUnlockLvl>();
        menu_ui_exit = exitWindow.GetComponent<Menu_UI_Window_Exit>();
        imageFlasher_homeButton = button_home.GetComponent<ImageFlasher>();

        chicks_icons = new List<GameObject>();
        cg_hud_buttons = hud_buttons.GetComponent<CanvasGroup>();

        // The icon pool is built in Awake so it exists before Start schedules AddChicksToCounter.
        AddChicksIcons();
    }

    // Start is called before the first frame update
    void Start()
    {
        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        menu_WaypointStorage = Menu_WaypointStorage.Instance;
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();


        // Save data must be loaded before the bunny is placed and the texts are filled, because
        // all of them read it.
        savingScript.LoadAllData();
        BunnyInstantMovement();

        UpdateCoinsText();

        UpdateChicksText();
        UpdateStarsText();

        // Delayed by one second. The icons then appear at the target level's waypoint.
        Invoke("AddChicksToCounter", 1f);

        CheckAchievementsDot();
        CheckTimersDot();

        // The notification request is made only once more than two levels are done.
        if(savingScript.completedLvls > 2)
        {
            Notifications.Instance.NotificationFirstRequest();
        }

        // On first launch no level is completed and there is no target yet (-1), so the tutorial
        // hand is shown and the HUD is hidden.
        if(savingScript.completedLvls == 0 && savingScript.targetLvl == -1)
        {
            hand.SetActive(true);
            HideUI();
        }

        // A second hand hint appears once two levels are done while lock 1 is still closed.
        if (savingScript.completedLvls == 2 && savingScript.unlockedLocks[1] == 0)
        {
            hand2.SetActive(true);      
        }

        if(savingScript.removedADS == 1)
        {
            button_noads.SetActive(false);
        }

        if(savingScript.openMapFromIdle == true)
        {
            soundManager.musicToPlay = 1;
        }
        else
        {
            soundManager.musicToPlay = 1;
        }

        // -1 means no current level, which is also the value Button_Play leaves behind.
        if(savingScript.activeLvl == -1)
        {
           button_play.SetActive(false);
        }

        // An aspect ratio of 1.77 or wider uses size 126; narrower screens use 156.
        // Menu_Skin_Selection picks its level-view size with the same test.
        if(Camera.main.aspect >= 1.77f)
        {
            Camera.main.orthographicSize = 126;
        }
        else
        {
            Camera.main.orthographicSize = 156;
        }

        // Under five completed levels the home button uses its alternative sprite and the info dot
        // is shown. This matches Button_Back, which then shows a message instead of leaving.
        if (savingScript.completedLvls < 5)
        {
            button_home.GetComponent<Image>().sprite = sprite_homeButton_d;
            dot_info.SetActive(true);
        }
        else
        {
            button_home.GetComponent<Image>().sprite = sprite_homeButton_n;
            dot_info.SetActive(false);
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (canMove == true)
        {
            BunnyMovement();

        }
        

            // Escape is ignored while a message is active. Otherwise each press closes only the
            // first open window in this chain, and if none is open the exit window appears.
            if (Input.GetKeyDown(KeyCode.Escape) && MessageSystem.Instance.messageActive == false)
        {
            if (storeWindowShowed == true)
            {
                Store.Instance.HideStore();
            }
            else if (messagePanelOpen == true)
            {
                MessageSystem.Instance.ExitMessage();
            }
            else if (unlockLvlWindowShowed == true)
            {
                menu_WindowUnlockLvl.Exit();
            }
            else if (settingsWindowShowed == true)
            {
                Menu_Window_Settings.Instance.ExitWindow();
            }
            else if (achievementWindowShowed == true)
            {
                AchievementPanel.Instance.ExitWindow();
            }
            else if(skinsPanelOpen == true)
            {
                FindObjectOfType<Menu_Skin_Selection>().OpenLvlSelectionPanel();
            }
            else if (giftPanelOpen == true)
            {
                FindObjectOfType<Menu_UI_Window_Gift>().ExitWindow();

            }
            else if (timersWindowShowed == true)
            {
                Menu_UI_Window_TImers.Instance.ExitWindow();
            }
            else if(exitPanelOpen == true)
            {
                menu_ui_exit.ExitWindow();
            }
            else
            {
                menu_ui_exit.ShowWindow();
            }

        }
    }

    void AddChicksIcons()
    {
        // A fixed pool of 20 hidden icons, parented to the level panel at 0.8 scale.
        // AddChicksToCounter indexes into it.
        for (int i = 0; i < 20; i++)
        {
            GameObject chick_icon = Instantiate(prefab_chick_icon, Vector3.zero, Quaternion.identity);
            chicks_icons.Add(chick_icon);
            chick_icon.transform.SetParent(panel_levelSelect.transform);
            chick_icon.transform.localScale = new Vector3(.8f, .8f, .8f);
            chick_icon.SetActive(false);
        }
    }

    void AddChicksToCounter()
    {
        // Activates one icon per chick from the last level. The target waypoint's world position
        // is converted to screen space because the icons live under the UI panel. Icons that are
        // already active stay where they are.
        for (int i = 0; i < savingScript.chicksFromLastLvl; i++)
        {
            if (chicks_icons[i].activeInHierarchy == false)
            {
                chicks_icons[i].SetActive(true);
                chicks_icons[i].transform.position = Camera.main.WorldToScreenPoint(menu_WaypointStorage.waypoints[savingScript.targetLvl].transform.position);
            }
        }
    }

    void BunnyInstantMovement()
    {
        // Evaluates the curve at the saved progress and lowers the point by bunnyYPosOnCurve, with
        // no animation.
        bunny.transform.position = new Vector2(bezierCurve.GetPointAt(savingScript.bezierProgress).x, bezierCurve.GetPointAt(savingScript.bezierProgress).y - menu_BunnyController.bunnyYPosOnCurve);
    }

    void BunnyMovement()
    {
        // Progress rises while the reached level is below the target and falls while it is above,
        // clamped to 0..1. When the two are equal nothing moves. Example: with duration 2, a 0.02
        // s frame adds 0.01, so the whole curve takes about 2 seconds.
        if (savingScript.activeLvl < savingScript.targetLvl)
        {
            savingScript.bezierProgress = savingScript.bezierProgress + (Time.deltaTime / duration);

            if (savingScript.bezierProgress > 1f)
            {
                savingScript.bezierProgress = 1f;
            }

            bunny.transform.position = new Vector2(bezierCurve.GetPointAt(savingScript.bezierProgress).x, bezierCurve.GetPointAt(savingScript.bezierProgress).y - menu_BunnyController.bunnyYPosOnCurve);
        }
        else if (savingScript.activeLvl > savingScript.targetLvl)
        {
            savingScript.bezierProgress = savingScript.bezierProgress -(Time.deltaTime / duration);

            if (savingScript.bezierProgress < 0f)
            {
                savingScript.bezierProgress = 0f;
            }

            bunny.transform.position = new Vector2(bezierCurve.GetPointAt(savingScript.bezierProgress).x, bezierCurve.GetPointAt(savingScript.bezierProgress).y - menu_BunnyController.bunnyYPosOnCurve);
        }

        speedMultiplier = 1;
    }

    public void Button_Play()
    {
        savingScript.SaveAllData();
        canMove = false;
        // Level scenes start at build index 3, so activeLvl 0 loads scene 3. The level is stored
        // in actualPlayingLvl before activeLvl is reset to -1.
        loadingScreenController.StartLoading(savingScript.activeLvl+3, true); 
        savingScript.actualPlayingLvl = savingScript.activeLvl;
        savingScript.activeLvl = -1;
    }

    public void Button_Play_TestLvl()
    {
        savingScript.SaveAllData();
        canMove = false;
        // Loads scene 28 directly, whatever level is selected.
        loadingScreenController.StartLoading(28, true);
        savingScript.activeLvl = -1;
    }

    public void Button_Back()
    {
        // Leaving for the village is refused with a localized message until five levels are
        // completed.
        if (savingScript.completedLvls < 5)
        {
            MessageSystem.Instance.ShowMessage(LocalizationManager.GetTranslation("chicks_village_info"), LocalizationManager.GetTranslation("chicks_village_info_desc"), true);
        }
        else
        {
            savingScript.SaveAllData();
            savingScript.openMenuFromAnim = false;
            loadingScreenController.StartLoading(1, false);
        }
    }

    public void ShowUnlockLvlWindow(int _lvlNumber, Menu_WaypointController _waypointController)
    {
        unlockLvlWindowShowed = true;
        menu_WindowUnlockLvl.SetWindow(_lvlNumber, _waypointController);
        menu_WindowUnlockLvl.ShowWindow();
    }

    public void UpdateChicksText()
    {
        text_chicksInQueue.text = "<sprite=1> +" + savingScript.chicksInQueue.ToString();
    }

    public void UpdateStarsText()
    {
        // Recounts the stars from the save data and stores the total before displaying it.
        savingScript.stars = savingScript.CountingStars();
        text_stars.text = savingScript.stars.ToString() + " <sprite=5>";
    }

    public void UpdateCoinsText()
    {
        text_coins.text = savingScript.coins.ToString() + " <sprite=0>";
    }

    public void CheckAchievementsDot()
    {
        dot_achivements.SetActive(false);

        // The dot shows if any crown is unlocked but not collected. The loop runs over
        // crownsUnlocked, so crownsCollected must be at least as long.
        for (int i=0; i < savingScript.crownsUnlocked.Count; i++)
        {
            if (savingScript.crownsUnlocked[i] == 1 && savingScript.crownsCollected[i] == 0)
            {
                dot_achivements.SetActive(true);
            }
        }
    }

    public void CheckTimersDot()
    {
        dot_timers.SetActive(false);

        // Any newBestScore value above -1 turns the dot on.
        if(savingScript.newBestScore > -1)
        {
            dot_timers.SetActive(true);
        }
    }

    void HideUI()
    {
        // Zero alpha alone would leave the buttons clickable, so interaction and raycast blocking
        // are switched off as well.
        cg_hud_buttons.alpha = 0f;
        cg_hud_buttons.interactable = false;
        cg_hud_buttons.blocksRaycasts = false;
    }

    public void Button_NOADS_iAP()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(0);
    }

    public void GooglePlayLink()
    {
        // Opens a fixed store-page URL with the platform's default handler.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.EvlaTo.YeahBunny2");
    }

    public void Mail()
    {
        Application.OpenURL("mailto: contact@ralranix.com");
    }
    private void OnEnable()
    {
        // Coins are refreshed whenever the store closes. The handler is removed in OnDisable so
        // the static event holds no reference to a disabled menu.
        Store.exitStoreEvent += UpdateCoinsText;
    }

    private void OnDisable()
    {
        Store.exitStoreEvent -= UpdateCoinsText;
    }

}
