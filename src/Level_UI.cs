/*
 * Runs the level's overlay windows (tap-to-start, pause, revive, game over and victory) and the
 * input that moves between them. The pause, revive, game-over and victory windows each have a
 * visible_ flag. Showing one sets its flag, makes its CanvasGroup opaque and clickable and plays a
 * show animation. Hiding plays the hide animation and uses Invoke to clear the CanvasGroup a
 * second later. A click while tap-to-start is up starts the run, the timer and, on levels 9 and
 * 41, the boss. Escape toggles pause, and resuming goes back to tap-to-start rather than straight
 * into play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Level_UI : MonoBehaviour
{
    public static Level_UI Instance { get { return instance; } }
    private static Level_UI instance = null;

    //SCRIPTS
    private SavingScript savingScript;
    private SoundManager soundManager;
    private Player player;

    //PANELS
    [Header("Panels")]
    public GameObject panel_hud;
    public GameObject panel_gameOver, panel_pause, panel_revive, panel_victory, panel_tapToStart;

    /// <summary>
    /// Tap-to-start has no CanvasGroup; it is switched with SetActive instead.
    /// </summary>
    private CanvasGroup canvasGroup_hud, canvasGroup_gameOver, canvasGroup_pause, canvasGroup_revive, canvasGroup_victory;
    private Animator animator_hud, animator_gameOver, animator_pause, animator_revive, animator_victory, animator_tapToStart;

    //SCRIPTS
    private Level_UI_Window_Victory level_UI_Window_Victory;
    private Level_UI_Window_Revive level_UI_Window_Revive;
    private Level_UI_Window_GameOver level_UI_Window_GameOver;
    private Level_HUD level_HUD;

    //THINGS
    private LoadingScreenControlller loadingScreenController;

    //VARIABLES
    private bool visible_hud, visible_gameOverPanel, visible_pausePanel, visible_revivePanel, visible_victoryPanel, visible_tapTostartPanel;
    public bool gamePaused;
    /// <summary>
    /// Set by a revive so the next tap starts the run in the checkpoint's direction.
    /// </summary>
    public bool spawnFromCheckpoint;
    /// <summary>
    /// The player's moveX captured at pause time; 0 is replaced by 1 when the run restarts.
    /// </summary>
    private int oldDir;
    private UnityEngine.UI.CanvasScaler canvasScaler;

    private void Awake()
    {
        instance = this;

        //Get panels canvas group
        canvasGroup_hud = panel_hud.GetComponent<CanvasGroup>();
        canvasGroup_gameOver = panel_gameOver.GetComponent<CanvasGroup>();
        canvasGroup_pause = panel_pause.GetComponent<CanvasGroup>();
        canvasGroup_revive = panel_revive.GetComponent<CanvasGroup>();
        canvasGroup_victory = panel_victory.GetComponent<CanvasGroup>();

        //Get panels animators
        animator_hud = panel_hud.GetComponent<Animator>();
        animator_gameOver = panel_gameOver.GetComponent<Animator>();
        animator_pause = panel_pause.GetComponent<Animator>();
        animator_revive = panel_revive.GetComponent<Animator>();
        animator_victory = panel_victory.GetComponent<Animator>();
        animator_tapToStart = panel_tapToStart.GetComponent<Animator>();

        level_UI_Window_Revive = panel_revive.GetComponent<Level_UI_Window_Revive>();
        level_UI_Window_Victory = panel_victory.GetComponent<Level_UI_Window_Victory>();
        level_UI_Window_GameOver = panel_gameOver.GetComponent<Level_UI_Window_GameOver>();
        // The HUD component is read from panel_hud, so Level_HUD must sit on that object.
        level_HUD = panel_hud.GetComponent<Level_HUD>();
    }

    private void Start()
    {
        Debug.Log("GameAnalytics.Start");

        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        player = Player.Instance;

        // Rebind resets the revive animator to its default pose before it is first shown.
        animator_revive.Rebind();

        // Must follow the player lookup above, because TapToStartStatus writes player.playerStart.
        TapToStartStatus(true);
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();

        soundManager.musicToPlay = 2;

        canvasScaler = GetComponent<UnityEngine.UI.CanvasScaler>();
        ScaleUI();
    }

    private void ScaleUI()
    {
        // Screens narrower than about 16:9 match width and set the camera size to 102. For
        // example, 4:3 gives aspect 1.33 and takes this branch, while 19.5:9 gives 2.17 and
        // matches height with the camera untouched. Exact 16:9 (1.778) also takes the else branch.
        if(Camera.main.aspect < 1.77f)
        {
            canvasScaler.matchWidthOrHeight = 0;
            Camera.main.orthographicSize = 102f;
        }
        else
            canvasScaler.matchWidthOrHeight = 1;
    }

    private void Update()
    {
        // A left click only counts while the tap-to-start window is marked visible.
        if(Input.GetMouseButtonDown(0) && visible_tapTostartPanel == true)
        {
            // After a revive, the direction is the checkpoint's spawnDirection, or 1 if the spawn
            // point has no Checkpoint. Otherwise it is the direction saved at pause, with 0
            // becoming 1. For example, pausing while moving at -1 restarts the run at -1.
            if(spawnFromCheckpoint == true)
            {
                if(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
                {
                    player.StartPlayerRun(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
                }
                else
                {
                    player.StartPlayerRun(1);
                }
                // Cleared so later resumes fall back to oldDir.
                spawnFromCheckpoint = false;
            }
            else
            {
                if (oldDir == 0)
                {
                    player.StartPlayerRun(1);
                }
                else
                {
                    player.StartPlayerRun(oldDir);
                }
            }
            
            level_HUD.ShowTimer();
            TimeCounter.Instance.StartTimer();
            // Hiding gives the player control after 0.1 s and deactivates the panel after 0.6 s.
            TapToStartStatus(false);

            // Levels 9 and 41 restart the boss the same way, and only when a Boss_1 exists.
            if(Level_Manager.Instance.levelNumber == 9 && Boss_1.Instance != null)
            {
                Boss_1.Instance.canMove = true;
                Boss_1.Instance.Respawn();
            }

            if (Level_Manager.Instance.levelNumber == 41 && Boss_1.Instance != null)
            {
                Boss_1.Instance.canMove = true;
                Boss_1.Instance.Respawn();
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(visible_pausePanel == true)
            {
                ResumeButton();
            }
            else
            {
                PauseButton();
            }
        }
    }

    #region Panels
    //PLAYER START PANEL
    public void TapToStartStatus(bool _make_visible)
    {
        // The current flag is checked before acting so nothing replays. The flag is then set to
        // the requested state in either case.
        if (_make_visible == true)
        {
            if (visible_tapTostartPanel == false)
            {
                panel_tapToStart.SetActive(true);
                animator_tapToStart.Play("Level_Window_TapToStart_Show");
                player.playerStart = false;
            }
        }
        else
        {
            if (visible_tapTostartPanel == true)
            {
                animator_tapToStart.Play("Level_Window_TapToStart_Hide");
                // Invoke calls these by name and runs on scaled time, so both method names must
                // stay as they are.
                Invoke("PlayerStart", 0.1f);
                Invoke("HideTapToStartPanel", 0.6f);
            }
        }

        visible_tapTostartPanel = _make_visible;
    }

    void PlayerStart()
    {
        player.playerStart = true;
    }

    void HideTapToStartPanel()
    {
        panel_tapToStart.SetActive(false);
    }

    //GAME OVER
    public void GameOverPanelStatus(bool _make_visible)
    {
        // Rebind runs on both show and hide, resetting the animator before either animation plays.
        animator_gameOver.Rebind();
        if (_make_visible == true)
        {
            if (visible_gameOverPanel == false)
            {
                // SetWindow runs before showing, so the purchase buttons reflect current
                // ownership.
                level_UI_Window_GameOver.SetWindow();
                visible_gameOverPanel = true;
                canvasGroup_gameOver.alpha = 1;
                canvasGroup_gameOver.interactable = true;
                canvasGroup_gameOver.blocksRaycasts = true;
                animator_gameOver.Play("Level_Window_GameOver_Show");
                level_HUD.HideTimer();
                TimeCounter.Instance.StopTimer();
            }
        }

        else
        {
            if (visible_gameOverPanel == true)
            {
                visible_gameOverPanel = false;
                animator_gameOver.Play("Level_Window_GameOver_Hide");
                // After 1 s of scaled time, the CanvasGroup is cleared so the hidden window stops
                // blocking input.
                Invoke("HideGameOverPanel", 1.0f);
            }
        }
    }

    private void HideGameOverPanel()
    {
        canvasGroup_gameOver.alpha = 0;
        canvasGroup_gameOver.interactable = false;
        canvasGroup_gameOver.blocksRaycasts = false;
    }

    //PAUSE
    public void PausePanelStatus(bool _make_visible)
    {
        // gamePaused follows the request even when the visible flag means nothing else changes.
        gamePaused = _make_visible;
        if (_make_visible == true)
        {
            if (visible_pausePanel == false)
            {
                visible_pausePanel = true;
                canvasGroup_pause.alpha = 1;
                canvasGroup_pause.interactable = true;
                canvasGroup_pause.blocksRaycasts = true;
                animator_pause.Play("Level_Window_Pause_Show");
                level_HUD.HideTimer();
                TimeCounter.Instance.StopTimer();
            }
        }

        else
        {
            if (visible_pausePanel == true)
            {
                level_HUD.ShowTimer();
                visible_pausePanel = false;
                animator_pause.Play("Level_Window_Pause_Hide");
                Invoke("HidePausePanel", 1.0f);
            }
        }
    }

    private void HidePausePanel()
    {
        canvasGroup_pause.alpha = 0;
        canvasGroup_pause.interactable = false;
        canvasGroup_pause.blocksRaycasts = false;
    }
    #endregion

    #region Button Actions
    //PAUSE BUTTON
    public void PauseButton()
    {

        // Pausing is refused while any other window is up, so Escape during game over, revive or
        // tap-to-start does nothing.
        if (visible_gameOverPanel == false && visible_revivePanel == false && visible_pausePanel == false && visible_tapTostartPanel == false)
        {
            Time.timeScale = 0;
            PausePanelStatus(true);
            // The direction is saved here so the tap after resuming continues the same way.
            oldDir = player.moveX;
        }
    }

    public void ResumeButton()
    {
        // The run is stopped and tap-to-start reopened, so play only continues after another tap.
        player.StartPlayerRun(0);
        // timeScale must be back to 1 before PausePanelStatus(false), or its delayed
        // HidePausePanel Invoke would never fire.
        Time.timeScale = 1;
        PausePanelStatus(false);
        TapToStartStatus(true);
        visible_tapTostartPanel = true;

        // On boss levels the boss is frozen and reset until the next tap restarts it.
        if(Level_Manager.Instance.levelNumber == 9)
        {
            Boss_1.Instance.canMove = false;
            Boss_1.Instance.Respawn();
        }

        if (Level_Manager.Instance.levelNumber == 41)
        {
            Boss_1.Instance.canMove = false;
            Boss_1.Instance.Respawn();
        }
    }

    public void HomeButton()
    {
        savingScript.SaveAllData();

        Debug.Log("GameAnalytics.Exit");

        savingScript.openMapFromIdle = false;
        player.StartPlayerRun(0);
        // Restored because pausing left timeScale at 0.
        Time.timeScale = 1;
        loadingScreenController.StartLoading(2, true);
    }

    //REVIVE PANEL
    public void RevivePanelStatus(bool _make_visible)
    {
        if (_make_visible == true)
        {
            if (visible_revivePanel == false)
            {
                visible_revivePanel = true;
                canvasGroup_revive.alpha = 1;
                canvasGroup_revive.interactable = true;
                canvasGroup_revive.blocksRaycasts = true;
                animator_revive.Play("Level_Window_Revive_Show");
                // Fills in the price and schedules the countdown that can lead to game over.
                level_UI_Window_Revive.SetUpWindow();
                level_HUD.HideTimer();
                TimeCounter.Instance.StopTimer();
            }
        }

        else
        {
            if (visible_revivePanel == true)
            {
                visible_revivePanel = false;
                animator_revive.Play("Level_Window_Revive_Hide");
                Invoke("HideRevivePanel", 1.0f);
            }
        }
    }

    private void HideRevivePanel()
    {
        canvasGroup_revive.alpha = 0;
        canvasGroup_revive.interactable = false;
        canvasGroup_revive.blocksRaycasts = false;
    }

    //VICTORY PANEL
    public void VictoryPanelStatus(bool _make_visible)
    {
        animator_victory.Rebind();
        if (_make_visible == true)
        {
            if (visible_victoryPanel == false)
            {
                Debug.Log("GameAnalytics.Complete");

                // Passes this level's counts in the order stars, carrots, chicks, coins; carrots
                // already include the doubler.
                level_UI_Window_Victory.SetWindow(level_HUD.stars, level_HUD.carrots, level_HUD.chicks, level_HUD.coins);
                visible_victoryPanel = true;
                canvasGroup_victory.alpha = 1;
                canvasGroup_victory.interactable = true;
                canvasGroup_victory.blocksRaycasts = true;
                animator_victory.Play("Level_Window_Victory_Show");
            }
        }

        else
        {
            if (visible_victoryPanel == true)
            {
                visible_victoryPanel = false;
                animator_victory.Play("Level_Window_Victory_Hide");
                Invoke("HideVictoryPanel", 1.0f);
            }
        }
    }

    private void HideVictoryPanel()
    {
        canvasGroup_victory.alpha = 0;
        canvasGroup_victory.interactable = false;
        canvasGroup_victory.blocksRaycasts = false;
    }
    #endregion
}
