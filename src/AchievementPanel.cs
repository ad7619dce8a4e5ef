using UnityEngine;

/// <summary>
/// Map achievements window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class AchievementPanel : UI_Window
{
    private static AchievementPanel instance = null;
    public static AchievementPanel Instance
    {
        get
        {
            return instance;
        }
    }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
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
}
