/*
 * Switches the menu between the level-selection view and the skin-selection view. It glides a
 * camera vertically, zooms it and tints its background, while fading the two panels' CanvasGroups
 * and playing their animations on short Invoke delays. Flags read in Update drive each movement
 * until its target is reached. In the skin view it steps through skins by moving a container 30
 * units, swaps the logo sprite, and shows a buy, set or checkmark state from the save data. Buying
 * spends coins, equips and saves, or opens the store when coins fall short; static events let
 * other objects refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Menu_Skin_Selection : MonoBehaviour
{
    SavingScript savingScript;
    CameraMovementMenu cameraMovementMenu;

    public GameObject cam_go;
    Camera cam;

    public GameObject menu_lvlSelection;
    public GameObject menu_skinSelection;
    public GameObject menu_Store;
    public GameObject skinsContainer;

    CanvasGroup cg_menu_lvlSelection;
    CanvasGroup cg_menu_skinSelection;
    CanvasGroup cg_menu_Store;

    Animator anim_menu_lvlSelection;
    Animator anim_menu_skinSelection;
    Animator anim_menu_Store;
    Animator anim_logo;

    Animator anim_WorldCanvas;

    public Vector3 pos_cam_lvlSel;
    public Vector3 pos_cam_skinSel;

    public float size_cam_lvlSel;
    public float size_cam_skinSel;
    public  Color color_sky_lvlSelect;
    public Color color_sky_skinSelect;

    /// <summary>
    /// Each flag keeps one camera movement running in Update until its target is met. Opening
    /// either panel clears the opposite flags so two movements don't fight.
    /// </summary>
    bool cameraMovingUp;
    bool cameraMovingDown;
    bool cameraZoomingUp;
    bool cameraZoomingDown;

    public float camSpeed;
    public float camZoomSpeed;
    public float colorChangeSpeed;

    /// <summary>
    /// The skin shown in the carousel. It can differ from the equipped
    /// SavingScript.currentPlayerSkin until Buy is pressed.
    /// </summary>
    public int currentSkinIdx;

    public List<Sprite> sprites_logo;
    public GameObject logo;
    Image img_logo;

    public TextMeshProUGUI text_button_buy;
    public TextMeshProUGUI text_price;
    public TextMeshProUGUI text_coins;
    public GameObject icon_checkmark;

    Menu_BunnyController menu_BunnyController;

    public delegate void Delegate();

    /// <summary>
    /// These static events are null when nothing subscribes, hence the null checks before raising
    /// them.
    /// </summary>
    public static event Delegate reloadSkinsEvent;
    public static event Delegate nextButtonEvent;

    private void Awake()
    {
        cameraMovementMenu = Camera.main.GetComponent<CameraMovementMenu>();
        cam = cam_go.GetComponent<Camera>();
        cg_menu_lvlSelection = menu_lvlSelection.GetComponent<CanvasGroup>();
        cg_menu_skinSelection = menu_skinSelection.GetComponent<CanvasGroup>();
        cg_menu_Store = menu_Store.GetComponent<CanvasGroup>();
        anim_menu_lvlSelection = menu_lvlSelection.GetComponent<Animator>();
        anim_menu_skinSelection = menu_skinSelection.GetComponent<Animator>();
        anim_menu_Store = menu_Store.GetComponent<Animator>();
        anim_logo = logo.GetComponent<Animator>();
        img_logo = logo.GetComponent<Image>();
        // The bunny controller is found by a scene search and is used later to reapply the skin on
        // the map.
        menu_BunnyController = FindObjectOfType<Menu_BunnyController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        savingScript = SavingScript.instance;

        // Same aspect test as Menu_LvlSelection: 1.77 or wider gives 126 and 75, narrower gives
        // 156 and 105. These values override the inspector values.
        if (Camera.main.aspect >= 1.77f)
        {
            size_cam_lvlSel = 126;
            size_cam_skinSel = 75;
        }
        else
        {
            size_cam_lvlSel = 156;
            size_cam_skinSel = 105;
        }


    }

    // Update is called once per frame
    void Update()
    {
        if(cameraMovingDown == true)
        {
            // With a positive speed, MoveTowards never overshoots, so y ends up exactly at the
            // target and the next block clears the flag.
            if(cam_go.transform.position.y != pos_cam_skinSel.y)
            {
                Vector3 targetPos = new Vector3(cam_go.transform.position.x, pos_cam_skinSel.y, cam_go.transform.position.z);
                cam_go.transform.position = Vector3.MoveTowards(cam_go.transform.position, targetPos, camSpeed * Time.deltaTime);
            }
        }

        if (cameraMovingDown == true)
        {
            if (cam_go.transform.position.y == pos_cam_skinSel.y)
            {
                cameraMovingDown = false;
            }
        }

        if (cameraMovingUp == true)
        {
            if (cam_go.transform.position.y != pos_cam_lvlSel.y)
            {
                Vector3 targetPos = new Vector3(cam_go.transform.position.x, pos_cam_lvlSel.y, cam_go.transform.position.z);

                cam_go.transform.position = Vector3.MoveTowards(cam_go.transform.position, targetPos, camSpeed * Time.deltaTime);
            }
        }

        if (cameraMovingUp == true)
        {
            if (cam_go.transform.position.y == pos_cam_lvlSel.y)
            {
                cameraMovingUp = false;

            }
        }

        // SmoothStep with t = camZoomSpeed * deltaTime closes only part of the gap each frame, and
        // the background colour blends in step. The flag ends once the size reaches or passes the
        // target.
        if (cameraZoomingDown == true && cam.orthographicSize != size_cam_skinSel)
        {
            cam.orthographicSize = Mathf.SmoothStep(cam.orthographicSize, size_cam_skinSel, camZoomSpeed * Time.deltaTime);
            cam.backgroundColor = Color.Lerp(cam.backgroundColor, color_sky_skinSelect, colorChangeSpeed * Time.deltaTime);
        }

        if (cameraZoomingDown == true && cam.orthographicSize <= size_cam_skinSel)
        {
            cameraZoomingDown = false;
        }

        if (cameraZoomingUp == true && cam.orthographicSize != size_cam_lvlSel)
        {
            cam.orthographicSize = Mathf.SmoothStep(cam.orthographicSize, size_cam_lvlSel, camZoomSpeed * Time.deltaTime);
            cam.backgroundColor = Color.Lerp(cam.backgroundColor, color_sky_lvlSelect, colorChangeSpeed * Time.deltaTime);
        }

        if (cameraZoomingUp == true && cam.orthographicSize >= size_cam_lvlSel)
        {
            cameraZoomingUp = false;
        }

        // Keeps this object horizontally aligned with the camera while leaving its own y and z
        // unchanged.
        transform.position = new Vector3(cam_go.transform.position.x, transform.position.y, transform.position.z);
    }

    public void OpenSkinsPanel()
    {
        FindObjectOfType<Menu_LvlSelection>().skinsPanelOpen = true;

        cameraMovingUp = false;
        cameraZoomingUp = false;
        cameraMovingDown = true;
        // The camera glide starts at once and the zoom after 0.2 s. The level panel's hide
        // animation plays now, but its CanvasGroup is hidden only at 0.25 s, after the skin UI
        // appears at 0.2 s.
        Invoke("StartZoomingDown", .2f);
        cameraMovementMenu.skinPanelOpened = true;
        StartLvlAnimationDown();
        Invoke("StartHideLvlUIDown", .25f);
        Invoke("StartShowSkinsUIDown", .2f);
        Invoke("StartSkinsAnimationDown", .2f);
        Invoke("ShowLogoAnim", .2f);

        // The carousel opens on the equipped skin. Slots are 30 units apart starting at x 52.2, so
        // index 2 puts the container at 52.2 - 60 = -7.8.
        currentSkinIdx = SavingScript.instance.currentPlayerSkin;
        skinsContainer.transform.localPosition = new Vector3(52.2f - (30 * currentSkinIdx), -32.02f, 0f);

        img_logo.sprite = sprites_logo[currentSkinIdx];
        img_logo.SetNativeSize();

        // Lets listeners rebuild their skin views before the button and coin text are set.
        if(reloadSkinsEvent != null)
        {
            reloadSkinsEvent();
        }

        SetBuyButton();
        UpdateCoinsText();
    }

    void HideLogoAnim()
    {
        anim_logo.Play("skin_logo_hide");
    }
    void ShowLogoAnim()
    {
        anim_logo.Play("skin_logo_show");
    }

    void StartLvlAnimationDown()
    {
        anim_menu_lvlSelection.Play("lvlSelPanel_Hide");
    }

    void StartSkinsAnimationDown()
    {
        anim_menu_skinSelection.Play("skinSelPanel_Show");
    }

    void StartHideLvlUIDown()
    {
        cg_menu_lvlSelection.alpha = 0f;
        cg_menu_lvlSelection.interactable = false;
        cg_menu_lvlSelection.blocksRaycasts = false;
    }

    void StartShowSkinsUIDown()
    {
        cg_menu_skinSelection.alpha = 1f;
        cg_menu_skinSelection.interactable = true;
        cg_menu_skinSelection.blocksRaycasts = true;
    }

    void StartZoomingDown()
    {
        cameraZoomingDown = true;
    }

    public void OpenLvlSelectionPanel()
    {
        FindObjectOfType<Menu_LvlSelection>().skinsPanelOpen = false;
        cameraMovingDown = false;
        cameraZoomingDown = false;
        cameraMovingUp = true;
        // Mirrors OpenSkinsPanel: the camera rises at once and zooms back after 0.2 s. The level
        // UI is shown at 0.2 s and the skin UI hidden at 0.3 s, after the skin panel's hide
        // animation has started.
        Invoke("StartZoomingUp", .2f);
        cameraMovementMenu.skinPanelOpened = false;
        StartSkinsAnimationUp();
        Invoke("StartHideSkinsUIUp", .3f);
        Invoke("StartShowLvlUIUp", .2f);
        Invoke("StartLvlAnimationUp", .2f);
        HideLogoAnim();
        // Reapplies the saved skin to the map bunny, since Buy may have changed currentPlayerSkin.
        menu_BunnyController.CheckActiveSkin();

    }

    void StartLvlAnimationUp()
    {
        anim_menu_lvlSelection.Play("lvlSelPanel_Show");
        anim_logo.Play("skin_logo_hide");
    }

    void StartSkinsAnimationUp()
    {
        anim_menu_skinSelection.Play("skinSelPanel_Hide");
    }

    void StartShowLvlUIUp()
    {
        cg_menu_lvlSelection.alpha = 1f;
        cg_menu_lvlSelection.interactable = true;
        cg_menu_lvlSelection.blocksRaycasts = true;
    }

    void StartHideSkinsUIUp()
    {
        cg_menu_skinSelection.alpha = 0f;
        cg_menu_skinSelection.interactable = false;
        cg_menu_skinSelection.blocksRaycasts = false;
    }

    void StartZoomingUp()
    {
        cameraZoomingUp = true;
    }

    public void NextRight()
    {
        // Moving right shows the previous skin, so the index falls and the container shifts by
        // +30, with index 0 as the lower bound. The logo hides now, and its sprite is swapped and
        // shown again 0.3 s later.
        if(currentSkinIdx > 0)
        {
            skinsContainer.transform.position = skinsContainer.transform.position + new Vector3(+30f, 0f, 0f);
            currentSkinIdx--;
            Invoke("SetLogoSprite", .3f);
            anim_logo.Play("skin_logo_hide");
            Invoke("ShowLogoAnim", .3f);

            if (nextButtonEvent != null)
            {
                nextButtonEvent();
            }

            SetBuyButton();
        }
    }

    void SetLogoSprite()
    {
        img_logo.sprite = sprites_logo[currentSkinIdx];
        img_logo.SetNativeSize();
    }

    public void NextLeft()
    {
        // The upper bound comes from the logo sprite count, one logo per skin; the container
        // shifts by -30.
        if (currentSkinIdx < sprites_logo.Count - 1)
        {
            skinsContainer.transform.position = skinsContainer.transform.position + new Vector3(-30f, 0f, 0f);
            currentSkinIdx++;
            anim_logo.Play("skin_logo_hide");
            Invoke("ShowLogoAnim", .3f);
            Invoke("SetLogoSprite", .3f);

            if (nextButtonEvent != null)
            {
                nextButtonEvent();
            }

            SetBuyButton();
        }
    }

    void SetBuyButton()
    {
        // Three states: owned and equipped shows only the checkmark. Owned but not equipped shows
        // the localized set label. Not owned shows the unlock label raised to 38.6, with the price
        // in coins.
        if(savingScript.unlockedSkins[currentSkinIdx] == 1)
        {
            if(savingScript.currentPlayerSkin == currentSkinIdx)
            {
                text_button_buy.text = "";
                text_price.text = "";
                icon_checkmark.SetActive(true);
            }
            else
            {
                text_button_buy.text = I2.Loc.LocalizationManager.GetTranslation("set");
                text_button_buy.rectTransform.anchoredPosition = new Vector2(0, 10f);
                text_price.text = "";
                icon_checkmark.SetActive(false);
            }

        }
        else
        {
            text_button_buy.text = I2.Loc.LocalizationManager.GetTranslation("unlock");
            text_button_buy.rectTransform.anchoredPosition = new Vector2(0, 38.6f);
            text_price.text = savingScript.skinsPrices[currentSkinIdx].ToString() + " <sprite=0>";
            icon_checkmark.SetActive(false);
           
        }
    }

    public void Buy()
    {
        // Unowned and affordable: unlock, charge the price, equip, notify listeners and save.
        // Unowned and too expensive: open the store instead. Owned: just equip and save.
        if(savingScript.unlockedSkins[currentSkinIdx] == 0)
        {
            if(savingScript.coins >= savingScript.skinsPrices[currentSkinIdx])
            {
                savingScript.unlockedSkins[currentSkinIdx] = 1;
                savingScript.coins -= savingScript.skinsPrices[currentSkinIdx];
                UpdateCoinsText();
                savingScript.currentPlayerSkin = currentSkinIdx;

                if (reloadSkinsEvent != null)
                {
                    reloadSkinsEvent();
                }

                if (nextButtonEvent != null)
                {
                    nextButtonEvent();
                }

                savingScript.SaveAllData();
            }
            else
            {
                // open store
                Store.Instance.ShowStore();
            }
        }
        else
        {
            savingScript.currentPlayerSkin = currentSkinIdx;
            savingScript.SaveAllData();
        }

        // Runs on every path so the button reflects the new state.
        SetBuyButton();
    }

    void UpdateCoinsText()
    {
        text_coins.text = savingScript.coins.ToString() + "<sprite=0>";
    }

    private void OnEnable()
    {
        // Refreshes the coin text when the store closes. The handler is removed again in
        // OnDisable.
        Store.exitStoreEvent += UpdateCoinsText;
    }

    private void OnDisable()
    {
        Store.exitStoreEvent -= UpdateCoinsText;
    }
}
