using UnityEngine;

/// <summary>
/// Map settings window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_Window_Settings : UI_Window
{
    private static Menu_Window_Settings instance = null;
    public static Menu_Window_Settings Instance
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
        Menu_LvlSelection.Instance.settingsWindowShowed = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = false;
        SetVisible(false);
    }
}
