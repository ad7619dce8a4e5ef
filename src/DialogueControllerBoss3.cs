/*
 * Runs the level 3 boss cutscene as one timed coroutine behind the black bars. Unlike the other
 * dialogue controllers, it leaves the camera alone. Partway through it spawns the boss with a
 * camera shake, swaps the speaker portrait for the last line, starts the castle cutscene's
 * movement and then hides the bars. Instance is assigned in Awake, so it is null until this object
 * has awoken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss3 : MonoBehaviour
{
    //private variables
    private Animator animator;
    private bool animatingText;

    private static DialogueControllerBoss3 instance = null;

    [SerializeField] GameObject go_image_speaker;
    private Image image_speaker;

    [SerializeField] TextMeshProUGUI text_dialogue;

    [SerializeField] List<string> texts;
    [SerializeField] List<Sprite> sprites_speaker;

    [SerializeField] private float textSpeed = 0.001f;

    //instance
    public static DialogueControllerBoss3 Instance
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
    /// <summary>
    /// With the 1.2 s delay from StartDialogue, lines start at 1.3 s, 3.5 s and 5.7 s, with the
    /// boss spawn and shake at 5.7 s. The portrait swap and last line come at 6.7 s, movement at
    /// 7.1 s and hidden bars at 7.9 s.
    /// </summary>
    IEnumerator DialogueProcess(float _startDelay)
    {
        //cutscene start
        yield return new WaitForSeconds(_startDelay);

        // sprites_speaker needs at least two entries, because index 1 is read later for the last
        // line.
        image_speaker.sprite = sprites_speaker[0];
        yield return new WaitForSeconds(0.1f);

        // The text coroutine runs alongside this one; only the fixed waits decide when the next
        // step happens.
        StartCoroutine(AnimateText("cutscene_boss_3_0"));
        yield return new WaitForSeconds(2.2f);

        StartCoroutine(AnimateText("cutscene_boss_3_1"));
        yield return new WaitForSeconds(2.2f);


        CutScene_lvl_3_castle.Instance.SpawnBoss();

        ProCamera2DShake.Instance.Shake(2.4f, new Vector2(8, 8), 25, 0.8f);
        StartCoroutine(AnimateText("cutscene_boss_3_2"));
        yield return new WaitForSeconds(1.0f);
        image_speaker.sprite = sprites_speaker[1];

        StartCoroutine(AnimateText("cutscene_boss_3_3"));

        yield return new WaitForSeconds(0.4f);

        CutScene_lvl_3_castle.Instance.StartMovement();

        yield return new WaitForSeconds(0.8f);

        EndDialogue();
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
    /// Reveals the translated text one character per wait, from empty to complete, so a 5-character
    /// line takes 6 steps, each lasting at least one frame.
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
