/*
 * Runs the level 4 boss cutscene. DialogueProcess sets flags that Update turns into per-frame
 * motion. The camera pans up to a target while the player is detached from ProCamera2D, then pans
 * back down and reattaches to the player. At the end, lava starts rising toward its target while
 * the castle cutscene begins moving. Two speaker portrait objects are toggled so one shows per
 * line, while all text goes into text_dialogue. ResetLava lets other code put the lava back at a
 * fixed start point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss4 : MonoBehaviour
{
    //private variables
    private Animator animator;
    private bool animatingText;

    private static DialogueControllerBoss4 instance = null;

    [SerializeField] GameObject go_image_speaker;
    [SerializeField] GameObject go_image_speaker_2;

    private Image image_speaker;
    private Image image_speaker_2;

    [SerializeField] TextMeshProUGUI text_dialogue;
    [SerializeField] TextMeshProUGUI text_dialogue_2;

    [SerializeField] List<string> texts;
    [SerializeField] List<Sprite> sprites_speaker;

    /// <summary>
    /// Public so other code can start or stop the lava; MoveLava clears it when the lava reaches
    /// its target height or the player dies.
    /// </summary>
    public bool lavaMoving;
    private bool cameraMoving_up;
    private bool cameraMoving_down;

    [SerializeField] private float lavaSpeed;
    /// <summary>
    /// MoveLava overwrites this every frame with 50 or 0, so an inspector value does not last once
    /// the lava moves.
    /// </summary>
    [SerializeField] private float lavaSpeedBoost;
    [SerializeField] private float cameraSpeed;
    [SerializeField] private GameObject lavaTarget;
    [SerializeField] private GameObject lavaObject;
    [SerializeField] private GameObject cameraObject;
    [SerializeField] private GameObject cameraTarget;
    [SerializeField] private GameObject player;

    [SerializeField] private float textSpeed = 0.001f;

    //instance
    public static DialogueControllerBoss4 Instance
    {
        get
        {
            return instance;
        }
    }
    //functions
    void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();
        image_speaker = go_image_speaker.GetComponent<Image>();
        image_speaker_2 = go_image_speaker_2.GetComponent<Image>();
    }
    /// <summary>
    /// Each flag is checked on its own; any that are true run their mover once per frame, in the
    /// order lava, camera up, camera down.
    /// </summary>
    void Update()
    {
        if (lavaMoving)
        {
            MoveLava();
        }
        if (cameraMoving_up)
        {
            MoveCameraUp();
        }
        if (cameraMoving_down)
        {
            MoveCameraDown();
        }
    }
    IEnumerator DialogueProcess(float _startDelay)
    {
        // Both portraits start hidden so neither shows during the opening delay.
        go_image_speaker.SetActive(false);
        go_image_speaker_2.SetActive(false);

        yield return new WaitForSeconds(_startDelay);

        go_image_speaker.SetActive(true);

        image_speaker.sprite = sprites_speaker[0];
        yield return new WaitForSeconds(1.0f);

        StartCoroutine(AnimateText("cutscene_boss_4_0"));
        yield return new WaitForSeconds(0.8f);

        // With the player removed as a ProCamera2D target and the offsets zeroed, cameraObject's
        // position is left to MoveCameraUp; MoveCameraDown adds the player back.
        ProCamera2D.Instance.OffsetX = 0;
        ProCamera2D.Instance.OffsetY = 0;
        ProCamera2D.Instance.RemoveCameraTarget(player.transform);
        cameraMoving_up = true;

        yield return new WaitForSeconds(5.2f);

        go_image_speaker.SetActive(false);
        go_image_speaker_2.SetActive(true);

        StartCoroutine(AnimateText("cutscene_boss_4_1"));
        yield return new WaitForSeconds(2.7f);

        cameraMoving_down = true;

        yield return new WaitForSeconds(5.0f);

        go_image_speaker.SetActive(true);
        go_image_speaker_2.SetActive(false);

        StartCoroutine(AnimateText("cutscene_boss_4_2"));
        yield return new WaitForSeconds(2.0f);

        ProCamera2DShake.Instance.Shake(2.4f, new Vector2(8, 8), 25, 0.8f);
        image_speaker.sprite = sprites_speaker[1];

        StartCoroutine(AnimateText("cutscene_boss_4_3"));
        yield return new WaitForSeconds(0.9f);
        lavaMoving = true;

        CutScene_lvl_4_castle.Instance.StartMovement();

        EndDialogue();
    }
    public void StartDialogue()
    {
        animator.Play("BlackBars_show");

        StartCoroutine(DialogueProcess(0.6f));
    }
    void EndDialogue()
    {
        animator.Play("BlackBars_hide");
    }
    IEnumerator AnimateText(string _text_id)
    {
        animatingText = true;

        string text = LocalizationManager.GetTranslation(_text_id);

        for (int i = 0; i < text.Length + 1; i++)
        {
            text_dialogue.text = text.Substring(0, i);
            yield return new WaitForSeconds(textSpeed);
        }

        animatingText = false;
    }
    /// <summary>
    /// Gives a catch-up boost: when the player is more than 120 units from the lava (a 3D
    /// distance), the speed rises by 50. For example, with lavaSpeed 30 the lava moves 80 units/s
    /// when far and 30 units/s when near. MoveTowards never overshoots, so y can reach the target
    /// exactly and end the move.
    /// </summary>
    void MoveLava()
    {
        if(Vector3.Distance(player.transform.position, lavaObject.transform.position) > 120)
        {
            lavaSpeedBoost = 50;
        }
        else
        {
            lavaSpeedBoost = 0;
        }

        lavaObject.transform.position = Vector3.MoveTowards(lavaObject.transform.position, lavaTarget.transform.position, (lavaSpeed + lavaSpeedBoost) * Time.deltaTime);

        if (lavaObject.transform.position.y >= lavaTarget.transform.position.y || Player.Instance.playerDead == true)
        {
            lavaMoving = false;
        }
    }
    /// <summary>
    /// Moves on all three axes toward cameraTarget, z included, at cameraSpeed units per second,
    /// and stops once the camera's y reaches the target's y.
    /// </summary>
    void MoveCameraUp()
    {
        var step = cameraSpeed * Time.deltaTime;

        cameraObject.transform.position = Vector3.MoveTowards(cameraObject.transform.position, cameraTarget.transform.position, step);

        if (cameraObject.transform.position.y >= cameraTarget.transform.position.y)
        {
            cameraMoving_up = false;
        }
    }

    /// <summary>
    /// Converting the Vector2 sets z to 0; lavaMoving is left unchanged, so lava that is still
    /// moving keeps rising from here.
    /// </summary>
    public void ResetLava()
    {
        lavaObject.transform.position = new Vector2(715, -211);
    }
    /// <summary>
    /// Chases the player's current position each frame at z -35 and ends once the camera is at or
    /// below the player's y, then hands the camera back to ProCamera2D. If the camera already
    /// starts at or below the player, the first call ends the move at once.
    /// </summary>
    void MoveCameraDown()
    {
        var step = cameraSpeed * Time.deltaTime;

        cameraObject.transform.position = Vector3.MoveTowards(cameraObject.transform.position, new Vector3(player.transform.position.x, player.transform.position.y, -35f), step);

        if (cameraObject.transform.position.y <= player.transform.position.y)
        {
            cameraMoving_down = false;
            ProCamera2D.Instance.AddCameraTarget(player.transform);
        }
    }
}
