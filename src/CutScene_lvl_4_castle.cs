/*
 * Controls the level-four boss area. The first time the player enters the trigger, it halts the
 * player and starts the boss dialogue; every later entry instead sets the dialogue controller's
 * lavaMoving flag. ShowLifeBar and BossDefeated drive the fight HUD animator. Defeat also swaps in
 * the open-door sprite and disables the doors' collider so they stop blocking.
 */
using UnityEngine;

public class CutScene_lvl_4_castle : MonoBehaviour
{
    private static CutScene_lvl_4_castle instance = null;
    public static CutScene_lvl_4_castle Instance { get { return instance; } }

    private Animator hud_fight_anim;

    private DialogueControllerBoss4 dialogueController;

    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject hud_fight;
    [SerializeField] private GameObject doors;

    private SpriteRenderer doorsRen;
    public Sprite sprite_door_open;

    /// <summary>
    /// Moves from 0 to 1 on the first entry and then stays at 1, so the else branch handles every
    /// repeat entry.
    /// </summary>
    private int dialoguePlayed = 0;

    void Awake()
    {
        instance = this;

        hud_fight_anim = hud_fight.GetComponent<Animator>();
        doorsRen = doors.GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        dialogueController = DialogueControllerBoss4.Instance;
    }

    private void StopMovement()
    {
        Player.Instance.moveX = 0;
    }

    public void StartMovement()
    {
        Player.Instance.moveX = 1;
        Player.Instance.playerStart = true;
    }

    public void ShowLifeBar()
    {
        hud_fight_anim.Play("BossHudShowLifebar");
    }

    public void BossDefeated()
    {
        hud_fight_anim.Play("BossHudHideLifebar");

        doorsRen.sprite = sprite_door_open;
        doors.GetComponent<BoxCollider2D>().enabled = false;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (dialoguePlayed == 0)
            {
                dialoguePlayed++;

                Player.Instance.playerStart = false;
                Invoke("StopMovement", 0.6f);
                dialogueController.StartDialogue();
            }
            else
            {
                dialogueController.lavaMoving = true;
            }
        }
    }
}
