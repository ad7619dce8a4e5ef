using UnityEngine;

/// <summary>
/// Map timers window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_UI_Window_TImers : UI_Window
{
    private static Menu_UI_Window_TImers instance = null;
    public static Menu_UI_Window_TImers Instance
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
        Menu_LvlSelection.Instance.timersWindowShowed = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.timersWindowShowed = false;
        SetVisible(false);
    }
}
