/*
 * Runs the level 2 boss cutscene as one timed coroutine. StartDialogue shows the black bars and
 * starts DialogueProcess. DialogueProcess zooms the camera out, reveals two localized lines in one
 * label, starts the castle cutscene's player and boss movement, hides the bars and then zooms back
 * onto the player. Instance is assigned in Awake, so other code can reach this controller only
 * after this object has awoken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss2 : MonoBehaviour
{
    //private variables
    private Animator animator;
    private bool animatingText;

    /// <summary>
    /// Set by Awake, so it is null until then; if several objects carry this component, the last
    /// one to awake wins.
    /// </summary>
    private static DialogueControllerBoss2 instance = null;

    [SerializeField] GameObject go_image_speaker;
    private Image image_speaker;

    [SerializeField] TextMeshProUGUI text_dialogue;

    [SerializeField] List<string> texts;
    [SerializeField] List<Sprite> sprites_speaker;

    [SerializeField] private float textSpeed = 0.001f;

    //instance
    public static DialogueControllerBoss2 Instance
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
    }
    IEnumerator DialogueProcess(float _startDelay)
    {
        // The wide view is set before the delay so it is already in place while the bars animate
        // in.
        Camera.main.orthographicSize = 180;
        Camera.main.transform.position = new Vector3(531, -56, -35f);

        //cutscene start
        yield return new WaitForSeconds(_startDelay);

        image_speaker.sprite = sprites_speaker[0];
        yield return new WaitForSeconds(0.1f);

        // AnimateText is started rather than yielded on, so these fixed waits, not the text
        // length, pace the script.
        StartCoroutine(AnimateText("cutscene_boss_2_0"));
        yield return new WaitForSeconds(1.2f);

        StartCoroutine(AnimateText("cutscene_boss_2_1"));
        yield return new WaitForSeconds(2.2f);
        Cutscene_lvl_2_castle.Instance.StartMovement();
        Cutscene_lvl_2_castle.Instance.BossStartMovement();

        yield return new WaitForSeconds(0.4f);

        EndDialogue(); 

        yield return new WaitForSeconds(0.4f);

        Camera.main.orthographicSize = 75;
        // z stays at -35, the same depth used for the wide shot.
        Camera.main.transform.position = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, -35f);
    }
    public void StartDialogue()
    {
        animator.Play("BlackBars_show");

        StartCoroutine(DialogueProcess(1.2f));
    }
    void EndDialogue()
    {
        animator.Play("BlackBars_hide");
    }
    /// <summary>
    /// Shows one more character after each wait, from the empty string up to the full text, so "Hi"
    /// takes three steps: "", "H", "Hi". A wait of textSpeed lasts at least one frame, so short
    /// waits pace the reveal by frames.
    /// </summary>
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
}
