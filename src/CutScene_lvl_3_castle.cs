/*
 * Trigger zone for the level-three boss scene. When a Player-tagged collider enters, it clears the
 * player's playerStart flag, sets moveX to 0 after 1.5 s and starts the level-three boss dialogue.
 * SpawnBoss activates the boss object, and StartMovement sets moveX to 1 and playerStart back to
 * true.
 */
using UnityEngine;

public class CutScene_lvl_3_castle : MonoBehaviour
{
    private static CutScene_lvl_3_castle instance = null;

    public static CutScene_lvl_3_castle Instance { get { return instance; } }

    private DialogueControllerBoss3 dialogueController;

    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject boss;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        dialogueController = DialogueControllerBoss3.Instance;
    }

    private void StopMovement()
    {
        Player.Instance.moveX = 0;
    }

    public void SpawnBoss()
    {
        boss.SetActive(true);
    }

    public void StartMovement()
    {
        Player.Instance.moveX = 1;
        Player.Instance.playerStart = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Player.Instance.playerStart = false;
            Invoke("StopMovement", 1.5f);
            dialogueController.StartDialogue();
        }
    }
}
