using UnityEngine;
using TMPro;

/// <summary>
/// The victory window's content. SetWindow shows this run's counts and records the win.
/// </summary>
public class Level_UI_Window_Victory : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_stars, text_carrots, text_chicks, text_coins;

    /// <summary>
    /// The level keeps its best stars; the chicks go to the map's queue; completedLvls reaches at
    /// least the next level; the map moves the character on when it opens. The run's time is
    /// posted to the level's leaderboard, then everything is saved.
    /// </summary>
    public void SetWindow(int _stars, int _carrots, int _chicks, int _coins)
    {
        SavingScript savingScript = SavingScript.instance;
        int lvl = Level_Manager.Instance.levelNumber;

        text_stars.text = _stars.ToString() + "<sprite=5>";
        text_carrots.text = _carrots.ToString() + "<sprite=2>";
        text_chicks.text = _chicks.ToString() + "<sprite=1>";
        text_coins.text = _coins.ToString() + "<sprite=0>";

        savingScript.lvlStars[lvl] = Mathf.Max(savingScript.lvlStars[lvl], _stars);
        savingScript.stars = savingScript.CountingStars();
        savingScript.chicksFromLastLvl = _chicks;
        savingScript.completedLvls = Mathf.Max(savingScript.completedLvls, lvl + 1);
        savingScript.openMapAfterVictory = true;

        TimeCounter.Instance.PostScoreToGPGS(lvl, TimeCounter.Instance.timer);
        savingScript.SaveAllData();
    }
}
