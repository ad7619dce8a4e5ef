using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes with the transition sounds and restarts the music for the new scene. Kept across
/// scenes (the first instance wins), so its coroutine outlives the load.
/// </summary>
public class LoadingScreenControlller : MonoBehaviour
{
    private static LoadingScreenControlller instance = null;

    private bool loadStarted;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The first scene is opened without StartLoading: its music starts SoundManager's musicStartDelay
    /// after it opens, unless a load has begun meanwhile (that load starts the music).
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(SoundManager.Instance.musicStartDelay);
        if (!loadStarted)
        {
            SoundManager.Instance.StartMusic();
        }
    }

    /// <summary>
    /// Saves the progress, so every exit keeps what was won, then loads the scene. _transition2 picks
    /// the second pair of transition sounds.
    /// </summary>
    public void StartLoading(int _scene, bool _transition2)
    {
        loadStarted = true;
        StartCoroutine(Loading(_scene, _transition2));
    }

    private IEnumerator Loading(int _scene, bool _transition2)
    {
        SoundManager soundManager = SoundManager.Instance;
        SavingScript savingScript = SavingScript.instance;

        // The music stops first: with no valid music handle StopMusic cuts every music event.
        soundManager.StopMusic();
        if (_transition2)
            soundManager.SceneTransition2InSound();
        else
            soundManager.SceneTransitionInSound();

        savingScript.SaveAllData();
        SceneManager.LoadScene(_scene);
        // The load happens at the end of this frame.
        yield return null;

        if (_transition2)
            soundManager.SceneTransition2OutSound();
        else
            soundManager.SceneTransitionOutSound();

        // The new scene's Start has chosen its music by then.
        yield return new WaitForSeconds(soundManager.musicStartDelay);
        soundManager.StartMusic();

        if (savingScript.interstitialRequested)
        {
            if (savingScript.removedADS == 0)
            {
                ADSController.Instance.ShowInterstitial();
            }
            savingScript.interstitialRequested = false;
        }
    }
}
