/*
 * Revive window shown after death. SetUpWindow shows the carrot price for this level, enables the
 * carrot button only when affordable and, 0.8 s later, starts a slider countdown lasting
 * reviveTime seconds. If the slider hits zero, the window closes and game over opens. Reviving by
 * carrots or by rewarded ad instead respawns the player, faces them along the checkpoint direction
 * and cancels the countdown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class Level_UI_Window_Revive : MonoBehaviour
{
    public static Level_UI_Window_Revive Instance { get { return instance; } }
    private static Level_UI_Window_Revive instance = null;

    //SCRIPTS
    private SavingScript savingScript;
    private Level_Manager level_Manager;
    private Level_UI level_UI;
    private Player player;

    //TEXTS
    [SerializeField] private TextMeshProUGUI text_continuePrice;
    [SerializeField] private TextMeshProUGUI text_carrots;
    [SerializeField] private Slider slider_time;
    [SerializeField] private Button button_reviveCarrots, button_reviveADS;

    //VARIABLES
    private bool timerActive;
    /// <summary>
    /// Grows by 2 per carrot revive: 1, 3, 5. For example, a base price of 10 costs 10, then 30,
    /// then 50.
    /// </summary>
    private int revivePriceMultiplier = 1;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
        level_Manager = Level_Manager.Instance;
        level_UI = Level_UI.Instance;
        player = Player.Instance;
    }

    private void Update()
    {
        if(timerActive == true)
        {
            ReviveTimer();
        }
    }

    public void SetUpWindow()
    {
        // revivePrice is indexed by levelNumber, so it needs an entry for every level number used.
        text_continuePrice.text = (savingScript.revivePrice[level_Manager.levelNumber] * revivePriceMultiplier).ToString() + "<sprite=2>";
        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";

        // Called by name after 0.8 s of scaled time.
        Invoke("StartTimer", 0.8f);

        // Owning exactly the price is enough.
        if (savingScript.carrots >= savingScript.revivePrice[level_Manager.levelNumber] * revivePriceMultiplier)
            button_reviveCarrots.interactable = true;
        else
            button_reviveCarrots.interactable = false;
    }

    private void StartTimer()
    {
        timerActive = true;
        slider_time.maxValue = level_Manager.reviveTime;
        // The slider is refilled on every start, so each revive window gets the full countdown.
        slider_time.value = slider_time.maxValue;
        slider_time.minValue = 0;
    }

    public void ReviveTimer()
    {
        // Drops by one per second of scaled time; for example, reviveTime 5 empties in 5 seconds.
        slider_time.value = Mathf.MoveTowards(slider_time.value, slider_time.minValue, Time.deltaTime);
        if (slider_time.value <= 0)
        {
            // Cleared first so the switch to game over happens only once.
            timerActive = false;
            level_UI.RevivePanelStatus(false);
            level_UI.GameOverPanelStatus(true);
        }

    }

    public void ReviveByCarrots()
    {
        // The price is charged at the current revivePriceMultiplier before the multiplier goes up.
        savingScript.carrots -= savingScript.revivePrice[level_Manager.levelNumber] * revivePriceMultiplier;
        // Makes the next tap-to-start run in the checkpoint's direction.
        level_UI.spawnFromCheckpoint = true;
        revivePriceMultiplier += 2;
        player.Respawn();
        level_UI.RevivePanelStatus(false);
        timerActive = false;
        // Without this, reviving within 0.8 s would let the countdown start after the window
        // closed and later open game over.
        CancelInvoke("StartTimer");
        
        // Faces the player along the checkpoint direction, or 1 when the spawn point has no
        // Checkpoint.
        if(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
        {
            player.TurnSprite(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
        }
        else
        {
            player.TurnSprite(1);
        }

        // Level 50 additionally resets its lava on revive.
        if (savingScript.actualPlayingLvl == 50)
        {
            DialogueControllerBoss4.Instance.ResetLava();
        }
    }

    public void ButtonReviveAD()
    {
        // Only requests the rewarded video; this method itself revives nothing.
        ADSController.Instance.ShowRewardedVideo("rewarded_revive");
    }

    /// <summary>
    /// Same respawn as the carrot revive, but free, and revivePriceMultiplier is left unchanged.
    /// </summary>
    public void ReviveByAD()
    {
        level_UI.spawnFromCheckpoint = true;
        player.Respawn();
        level_UI.RevivePanelStatus(false);
        timerActive = false;
        CancelInvoke("StartTimer");
        
        if(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
        {
            player.TurnSprite(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
        }
        else
        {
            player.TurnSprite(1);
        }

        if (savingScript.actualPlayingLvl == 50)
        {
            DialogueControllerBoss4.Instance.ResetLava();
        }
    }
}
