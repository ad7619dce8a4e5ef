using UnityEngine;

/// <summary>
/// Map achievements window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class AchievementPanel : MonoBehaviour
{
    private static AchievementPanel instance = null;
    public static AchievementPanel Instance
    {
        get
        {
            return instance;
        }
    }

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        SetVisible(false);
    }

    public void ShowWindow()
    {
        Menu_LvlSelection.Instance.achievementWindowShowed = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.achievementWindowShowed = false;
        SetVisible(false);
    }

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
