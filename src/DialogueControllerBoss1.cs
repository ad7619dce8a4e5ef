/*
 * Plays the level-one boss dialogue. StartDialogue shows the black bars and, after 1.2 s, runs a
 * timed script that types four localized lines into one text box, swaps the speaker portrait and
 * spawns the boss with a camera shake. It then tells the level-one cutscene to set the player
 * moving before hiding the bars. AnimateText types each line one more character per wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;

public class DialogueControllerBoss1 : MonoBehaviour
{
    private static DialogueControllerBoss1 instance = null;
    public static DialogueControllerBoss1 Instance { get { return instance; } }

    private Animator animator;

    [SerializeField] private float textSpeed = 0.001f;

    private bool animatingText;

    [SerializeField] private GameObject go_image_speaker;
    private Image image_speaker;
    [SerializeField] private TextMeshProUGUI text_dialogue;
    [SerializeField] private List<string> texts;
    [SerializeField] private List<Sprite> sprites_speaker;

    private void Awake()
    {
        instance = this;
        animator = GetComponent<Animator>();

        image_speaker = go_image_speaker.GetComponent<Image>();
    }

    /// <summary>
    /// Counting from StartDialogue, the player resumes after 1.2 + 0.1 + 2.2 + 2.2 + 1 + 0.4 = 7.1
    /// s, and the bars hide 0.8 s later.
    /// </summary>
    private IEnumerator DialogueProcess(float _startDelay)
    {
        yield return new WaitForSeconds(_startDelay);

        image_speaker.sprite = sprites_speaker[0];

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(AnimateText("cutscene_boss_1_0"));

        yield return new WaitForSeconds(2.2f);

        StartCoroutine(AnimateText("cutscene_boss_1_1"));

        yield return new WaitForSeconds(2.2f);

        CutScene_lvl_1_castle.Instance.SpawnBoss();
        
        ProCamera2DShake.Instance.Shake(2.4f, new Vector2(8f, 8f), 25, 0.8f, -1f, new Vector3(), 0.01f, false);

        StartCoroutine(AnimateText("cutscene_boss_1_2"));

        yield return new WaitForSeconds(1f);

        image_speaker.sprite = sprites_speaker[1];

        StartCoroutine(AnimateText("cutscene_boss_1_3"));

        yield return new WaitForSeconds(0.4f);

        CutScene_lvl_1_castle.Instance.StartMovement();

        yield return new WaitForSeconds(0.8f);

        EndDialogue();
    }

    public void StartDialogue()
    {
        animator.Play("BlackBars_show");
        StartCoroutine(DialogueProcess(1.2f));
    }

    private void EndDialogue()
    {
        animator.Play("BlackBars_hide");
    }

    private IEnumerator AnimateText(string _text_id)
    {
        animatingText = true;

        string text = I2.Loc.LocalizationManager.GetTranslation(_text_id);

        // Runs through Length inclusive so the final pass shows the whole string; for "Hi" it
        // shows "", "H", then "Hi", and each step waits at least one frame.
        for (int i = 0; i < text.Length + 1; i++)
        {
            text_dialogue.text = text.Substring(0, i);
            yield return new WaitForSeconds(textSpeed);
        }
        animatingText = false;
    }
}
