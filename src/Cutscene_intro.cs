/*
 * Plays the scripted intro. StartIntro shows the canvas and runs a fixed timeline coroutine that
 * switches between entries of scenes, shows left or right speaker portraits with typed-out
 * localized lines, and shakes the menu camera. It also fades the scene-7 background and starts the
 * bunny run with dust. The timeline ends with the same loading call that SkipCutScene makes
 * directly. AnimateText types each line into the shared left or right text field by raising
 * maxVisibleCharacters one step at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Cutscene_intro : MonoBehaviour
{
    #region Parameters
    private LoadingScreenControlller loadingScreenController;
    private CameraMovementMenu cameraMovementMenu;
    #endregion

    #region Variables
    [SerializeField] private float textSpeed = 0.001f;
    private Animator anim_blackBars;
    private Animator anim_scene_8_bunny;
    private Animator anim_scene_8_chick_mom;

    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject blackBars;
    [SerializeField] private GameObject go_image_speaker_left;
    [SerializeField] private GameObject go_image_speaker_right;
    [SerializeField] private GameObject scene_8_bunny;
    [SerializeField] private GameObject scene_8_bunnyParticle;
    [SerializeField] private GameObject scene_7_background;
    [SerializeField] private GameObject scene_8_chick_mom;
    private Image image_speaker_left;
    private Image image_speaker_right;
    [SerializeField] private float b7Backgroundtime = 2f;

    private SpriteRenderer scene7BackgroundRenderer;

    private bool animatingText;
    [SerializeField] private TextMeshProUGUI text_dialogue_left;
    [SerializeField] private TextMeshProUGUI text_dialogue_right;
    [SerializeField] private List<string> texts;
    [SerializeField] private List<Sprite> sprites_speaker_left;
    [SerializeField] private List<Sprite> sprites_speaker_right;
    public List<GameObject> scenes;

    ParticleSystem bunny_dust;

    private float elapsedTime;

    private Color bColor;
    #endregion

    private void Awake()
    {
        anim_blackBars = blackBars.GetComponent<Animator>();
        anim_scene_8_bunny = scene_8_bunny.GetComponent<Animator>();
        anim_scene_8_chick_mom = scene_8_chick_mom.GetComponent<Animator>();
        image_speaker_left = go_image_speaker_left.GetComponent<Image>();
        image_speaker_right = go_image_speaker_right.GetComponent<Image>();
        bunny_dust = scene_8_bunnyParticle.GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();
        cameraMovementMenu = CameraMovementMenu.Instance;
        scene7BackgroundRenderer = scene_7_background.GetComponent<SpriteRenderer>();
    }

    public void StartIntro()
    {
        canvas.SetActive(true);
        StartCoroutine(Intro());

        // Dust emission stays off until scene 8, when the bunny starts running.
        ParticleSystem.EmissionModule em = bunny_dust.emission;
        em.enabled = false;
    }

    /// <summary>
    /// All timing uses fixed waits, so the sequence needs at least nine entries in scenes, three
    /// left speaker sprites and two right ones. Each block turns off the scene it turned on before
    /// enabling the next, except scene 7, which stays on for 3 s under scene 8 while its background
    /// fades. Summing the waits, loading starts about 48.3 s after StartIntro.
    /// </summary>
    private IEnumerator Intro()
    {
        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(false);

        anim_blackBars.Play("intro_blackbars_show");
        yield return new WaitForSeconds(0.1f);

        //SCENE 0
        scenes[0].SetActive(true);
        yield return new WaitForSeconds(4f);
        scenes[0].SetActive(false);
        scenes[1].SetActive(true);

        yield return new WaitForSeconds(1.6f);

        //SCENE 1
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[0];
        // The line keeps typing in its own coroutine while the timeline waits, so each following
        // wait is how long the line stays on screen before its portrait hides.
        StartCoroutine(AnimateText("cutscene_intro_0", true, text_dialogue_left));

        yield return new WaitForSeconds(3.5f);

        go_image_speaker_left.SetActive(false);

        yield return new WaitForSeconds(1.4f);

        scenes[1].SetActive(false);
        scenes[2].SetActive(true);

        //SCENE 2
        yield return new WaitForSeconds(2.5f);

        scenes[2].SetActive(false);
        scenes[3].SetActive(true);

        //SCENE 3
        yield return new WaitForSeconds(1.4f);

        scenes[3].SetActive(false);
        scenes[4].SetActive(true);

        //SCENE 4
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_1", true, text_dialogue_left));

        yield return new WaitForSeconds(2.5f);

        go_image_speaker_left.SetActive(false);

        yield return new WaitForSeconds(0.4f);

        scenes[4].SetActive(false);
        scenes[5].SetActive(true);

        //SCENE 5
        yield return new WaitForSeconds(0.8f);

        scenes[5].SetActive(false);
        scenes[6].SetActive(true);

        //SCENE 6
        yield return new WaitForSeconds(0.2f);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[2];
        StartCoroutine(AnimateText("cutscene_intro_2", true, text_dialogue_left));

        //CAMERA SHAKE
        yield return new WaitForSeconds(0.4f);
        // introActive is cleared only around the shake call and restored 2 s later.
        cameraMovementMenu.introActive = false;
        cameraMovementMenu.Shake(4f);
        yield return new WaitForSeconds(2f);

        cameraMovementMenu.introActive = true;

        go_image_speaker_left.SetActive(false);
        scenes[6].SetActive(false);
        scenes[7].SetActive(true);

        //SCENE 7
        yield return new WaitForSeconds(4.5f);

        // The fade and scene 8 start together; the fade runs in its own coroutine for
        // b7Backgroundtime seconds while the timeline waits 3 s before hiding scene 7.
        StartCoroutine(FadeToAlpha(0f, b7Backgroundtime));
        scenes[8].SetActive(true);
        yield return new WaitForSeconds(3f);

        scenes[7].SetActive(false);

        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_3", true, text_dialogue_left));

        //SCENE 8
        yield return new WaitForSeconds(2f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        anim_scene_8_chick_mom.Play("chick_mom_sad_idle");
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_4", false, text_dialogue_right));

        yield return new WaitForSeconds(3.5f);

        go_image_speaker_right.SetActive(false);
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_5", true, text_dialogue_left));

        yield return new WaitForSeconds(3.5f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_6", false, text_dialogue_right));

        yield return new WaitForSeconds(4f);

        go_image_speaker_right.SetActive(false);
        go_image_speaker_left.SetActive(true);
        image_speaker_left.sprite = sprites_speaker_left[1];
        StartCoroutine(AnimateText("cutscene_intro_7", true, text_dialogue_left));

        yield return new WaitForSeconds(3f);

        go_image_speaker_left.SetActive(false);
        go_image_speaker_right.SetActive(true);
        image_speaker_right.sprite = sprites_speaker_right[1];
        StartCoroutine(AnimateText("cutscene_intro_8", false, text_dialogue_right));

        anim_scene_8_bunny.Play("cutscene_0_bunny_run");

        // EmissionModule is a view onto the particle system, so setting enabled on this local
        // still changes the system.
        ParticleSystem.EmissionModule em = bunny_dust.emission;
        em.enabled = true;

        yield return new WaitForSeconds(4f);

        go_image_speaker_right.SetActive(false);

        //START
        loadingScreenController.StartLoading(2, false);
    }  

    /// <summary>
    /// t advances by frame time divided by aTime, so with aTime 2 at 60 fps the fade takes about
    /// 120 frames. The loop exits before t reaches 1, so the last alpha set is just short of
    /// aValue. RGB is forced to white on every step.
    /// </summary>
    IEnumerator FadeToAlpha(float aValue, float aTime)
    {
        float alpha = scene7BackgroundRenderer.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            scene7BackgroundRenderer.color = newColor;
            yield return null;
        }
    }

    /// <summary>
    /// Makes the same loading call the timeline ends with.
    /// </summary>
    public void SkipCutScene()
    {
        loadingScreenController.StartLoading(2, false);
    }

    private IEnumerator AnimateText(string _text_id, bool _left, TextMeshProUGUI _text)
    {
        animatingText = true;

        _text.SetText(I2.Loc.LocalizationManager.GetTranslation(_text_id, true, 0, true));
        // Forces TextMeshPro to rebuild now so that textInfo.characterCount reflects the new
        // translation before it is read.
        _text.ForceMeshUpdate();

        int totalVisibleCharacters = _text.textInfo.characterCount;
        int counter = 0;

        while (true)
        {
            // The loop breaks once counter reaches the total, so the modulo never wraps; with 5
            // characters, visibleCount runs 0 through 5, giving six updates and five waits. A wait
            // shorter than a frame still lasts about a frame, so small textSpeed values reveal
            // roughly one character per frame.
            int visibleCount = counter % (totalVisibleCharacters + 1);
            _text.maxVisibleCharacters = visibleCount;

            if (visibleCount >= totalVisibleCharacters)
            {
                break;
            }

            counter++;
            yield return new WaitForSeconds(textSpeed);
        }

        animatingText = false;
    }
}
