/*
 * Tracks what the player collects in the current level and drives the in-level HUD. Picking up a
 * star, carrot or coin raises a count, rewrites a TextMeshPro label or fills a star icon, and
 * slides the matching panel in. Each frame, Update counts down one hold timer per panel, hides the
 * panel once its timer runs out, and copies TimeCounter's formatted time into the timer label.
 * Carrot and coin totals are written into the shared SavingScript object, while stars and chicks
 * are kept only here. Awake caches the animators and Start fetches the singletons, so AddCarrot
 * and AddCoin depend on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class Level_HUD : MonoBehaviour
{
    public static Level_HUD Instance { get { return instance; } }
    /// <summary>
    /// Assigned in Awake, so the most recently awakened Level_HUD is the one other code reaches.
    /// </summary>
    private static Level_HUD instance = null;
    private SavingScript savingScript;
    private TimeCounter timeCounter;
    
    //Panels and animators
    [SerializeField] private GameObject panel_stars, panel_texts;
    [SerializeField] private GameObject star_l, star_m, star_r;
    private Animator panel_stars_anim, panel_texts_anim, star_l_anim, star_m_anim, star_r_anim;
    private Animator text_timer_anim;

    //Texts
    [Header("Texts")]
    [SerializeField] private TextMeshProUGUI text_carrots;
    [SerializeField] private TextMeshProUGUI text_coins, text_chicks;
    [SerializeField] private TextMeshProUGUI text_timer;

    //Variables
    [Header("Collectibles")]
    public int stars;
    public int coins, carrots, chicks;
    /// <summary>
    /// Seconds left before each panel hides; while above zero the panel stays up.
    /// </summary>
    private float starsPanelTimer, textsPanelTimer;
    /// <summary>
    /// Both flags start true, so the first pickup plays the show animation.
    /// </summary>
    private bool starsPanelHided = true, textsPanelHided = true;

    private void Awake()
    {
        instance = this;

        panel_stars_anim = panel_stars.GetComponent<Animator>();
        panel_texts_anim = panel_texts.GetComponent<Animator>();
        star_l_anim = star_l.GetComponent<Animator>();
        star_r_anim = star_r.GetComponent<Animator>();
        star_m_anim = star_m.GetComponent<Animator>();
        text_timer_anim = text_timer.GetComponent<Animator>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        timeCounter = TimeCounter.Instance;

        UpdateAllTexts();
    }

    private void Update()
    {
        // The hide fires once per expiry: after HideStarsPanel sets the flag, the else-if no
        // longer matches until the panel is shown again.
        if (starsPanelTimer > 0)
        {
            starsPanelTimer -= Time.deltaTime;

        }
        else if (starsPanelHided == false)
        {
            HideStarsPanel();
        }

        if (textsPanelTimer > 0)
        {
            textsPanelTimer -= Time.deltaTime;
        }
        else if (textsPanelHided == false)
        {
            HideTextsPanel();
        }

        text_timer.text = timeCounter.timerFormatted;
    }

    public void ShowTimer()
    {
        text_timer_anim.Play("ui_text_timer_show");
    }

    public void HideTimer()
    {
        text_timer_anim.Play("ui_text_timer_hide");
    }

    public void ResetTextsTimer()
    {
        // Zeroing the timer lets the next Update hide a shown texts panel straight away.
        textsPanelTimer = 0;
    }

    //Stars
    public void AddStar()
    {
        stars += 1;
        if (starsPanelHided == true)
        {
            ShowStarsPanel();
        }

        // A fourth or later star still counts and shows the panel but fills no icon.
        if (stars == 1)
        {
            StartCoroutine(FillStar(0));
        }
        else if (stars == 2)
        {
            StartCoroutine(FillStar(1));
        }
        else if (stars == 3)
        {
            StartCoroutine(FillStar(2));
        }
    }

    private void ShowStarsPanel()
    {
        starsPanelHided = false;
        panel_stars_anim.Play("ui_starsPanel_Show");
    }

    /// <summary>
    /// Each call resets the 2-second hold and then waits 1 second (scaled time) before filling, so
    /// the fill plays while the panel is still held open. A later star restarts the hold.
    /// </summary>
    private IEnumerator FillStar(int number)
    {
        WaitForSeconds wait = new WaitForSeconds(1.0f);
        starsPanelTimer = 2.0f;
        yield return wait;

        // Star 1 fills the left icon, star 2 the right, and star 3 the big middle one, so the
        // middle icon fills last.
        switch (number)
        {
            case 0:
                star_l_anim.Play("ui_star_small_fill");
                break;
            case 1:
                star_r_anim.Play("ui_star_small_fill");
                break;
            case 2:
                star_m_anim.Play("ui_star_big_fill");
                break;
        }
    }

    public void HideStarsPanel()
    {
        starsPanelHided = true;
        panel_stars_anim.Play("ui_starsPanel_Hide");
    }

    //Texts
    public void AddCarrot()
    {
        // With the doubler flag at 1, each pickup adds 2 to both the saved total and the level
        // count; for example, 5 pickups give 10.
        if (savingScript.carrotDoubler_iap == 1)
        {
            savingScript.carrots += 2;
            carrots += 2;
        }
        else
        {
            savingScript.carrots += 1;
            carrots += 1;
        }
        UpdateCarrotsText();
        // Resetting on every pickup keeps the panel up until 2 seconds after the last one in a
        // streak.
        textsPanelTimer = 2.0f;
        if (textsPanelHided == true)
        {
            ShowTextsPanel();
        }
    }

    public void AddCoin()
    {
        savingScript.coins += 1;
        coins += 1;
        UpdateCoinsText();
        textsPanelTimer = 2.0f;
        if (textsPanelHided == true)
        {
            ShowTextsPanel();
        }
    }

    public void AddChick()
    {
        // Chicks neither open the texts panel nor touch saved data.
        chicks += 1;
        UpdateChicksText();
    }

    public void ShowTextsPanel()
    {
        textsPanelHided = false;
        panel_texts_anim.Play("ui_panelTexts_Show");
    }

    public void HideTextsPanel()
    {
        textsPanelHided = true;
        panel_texts_anim.Play("ui_panelTexts_Hide");
    }

    private void UpdateCarrotsText()
    {
        // The label shows the saved total, not the carrots collected in this level.
        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";
    }

    private void UpdateCoinsText()
    {
        text_coins.text = savingScript.coins.ToString() + "<sprite=0>";
    }

    private void UpdateChicksText()
    {
        text_chicks.text = chicks.ToString() + "<sprite=1>";
    }

    private void UpdateAllTexts()
    {
        // Falls back to the singleton in case this runs before Start has assigned the field. The
        // chicks label is not written here.
        if (savingScript == null)
        {
            savingScript = SavingScript.instance;
        }

        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";
        text_coins.text = savingScript.coins.ToString() + "<sprite=0>";
    }
}
