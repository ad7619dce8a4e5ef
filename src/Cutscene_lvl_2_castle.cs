/*
 * Runs the level-two boss arena. At Start the boss is held still and the doors are open. The first
 * player entry halts the player, shuts the doors after 0.5 s and starts the boss dialogue.
 * StartMovement resumes the player and shows the life bar 0.6 s later, and BossStartMovement sends
 * the boss left. BossDefeated hides the life bar and clears the lock tiles one by one while the
 * camera is held at a fixed wide view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Cutscene_lvl_2_castle : MonoBehaviour
{
    private static Cutscene_lvl_2_castle instance = null;
    public static Cutscene_lvl_2_castle Instance { get { return instance; } }

    private DialogueControllerBoss2 dialogueController;

    [SerializeField] private GameObject boss;

    /// <summary>
    /// Makes the trigger one-shot, so re-entering it after the fight starts does not replay the
    /// dialogue.
    /// </summary>
    bool triggered = false;

    public GameObject doors;
    [HideInInspector] public SpriteRenderer doorsRen;
    public Sprite sprite_door_open;
    public Sprite sprite_door_closed;
    public GameObject hud_fight;
    public List<GameObject> lockTiles;
    private List<Animator> anim_lockTiles;
    private Animator hud_fight_anim;

    void Awake()
    {
        instance = this;

        doorsRen = doors.GetComponent<SpriteRenderer>();
        hud_fight_anim = hud_fight.GetComponent<Animator>();

        AssignAnims();
    }

    private void AssignAnims()
    {
        // Built in lockTiles order, so anim_lockTiles[i] always belongs to lockTiles[i].
        anim_lockTiles = new List<Animator>();

        for (int i = 0; i < lockTiles.Count; i++)
        {
            anim_lockTiles.Add(lockTiles[i].GetComponent<Animator>());
        }
    }

    void Start()
    {
        dialogueController = DialogueControllerBoss2.Instance;

        boss.GetComponent<WormEnemy>().MaxRun = 0;
        boss.GetComponent<WormEnemy>().moveX = 0;
        doorsRen.sprite = sprite_door_open;
        doors.GetComponent<BoxCollider2D>().enabled = false;
    }

    private void StopMovement()
    {
        Player.Instance.moveX = 0;
        doorsRen.sprite = sprite_door_closed;
        doors.GetComponent<BoxCollider2D>().enabled = true;
    }

    public void BossStartMovement()
    {
        boss.GetComponent<WormEnemy>().moveX = -1;
        boss.GetComponent<WormEnemy>().Facing = Facings.Left;
        boss.GetComponent<WormEnemy>().MaxRun = 140;
    }
    public void StartMovement()
    {
        Player.Instance.moveX = 1;
        Player.Instance.playerStart = true;

        Invoke("ShowLifeBar", 0.6f);
    }

    public void BossDefeated()
    {
        hud_fight_anim.Play("BossHudHideLifebar");
        StartCoroutine(HideLockTiles());
    }

    private void ShowLifeBar()
    {
        hud_fight_anim.Play("BossHudShowLifebar");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && triggered == false)
        {
            triggered = true;

            Player.Instance.playerStart = false;
            Invoke("StopMovement", 0.5f);
            dialogueController.StartDialogue();
        }
    }

    IEnumerator HideLockTiles()
    {
        WaitForSeconds wait = new WaitForSeconds(0.4f);

        // Each tile starts hiding 0.4 s after the previous one and is deactivated 1 s after its
        // own hide starts. The four extra waits add 1.6 s, so the camera returns after the last
        // tile is gone. With three tiles, the hides start at 0, 0.4 and 0.8 s, the last
        // deactivation is at 1.8 s and the camera is restored at 2.8 s.
        Camera.main.orthographicSize = 160;
        PixelCameraController.instance.canFollow = false;
        Camera.main.transform.position = new Vector3(531, -56, -35);

        for (int i = 0; i < lockTiles.Count; i++)
        {
            anim_lockTiles[i].Play("TileLock_Hide");

            StartCoroutine(SetLockTileUnActive(i));

            yield return wait;
        }

        yield return wait;
        yield return wait;
        yield return wait;
        yield return wait;

        Camera.main.orthographicSize = 75;
        Camera.main.transform.position = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, -35);
        PixelCameraController.instance.canFollow = true;
    }

    IEnumerator SetLockTileUnActive(int _i)
    {
        WaitForSeconds wait = new WaitForSeconds(1f);

        yield return wait;

        lockTiles[_i].SetActive(false);
    }
}
