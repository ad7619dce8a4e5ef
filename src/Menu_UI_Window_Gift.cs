using UnityEngine;

/// <summary>
/// Map gift window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_UI_Window_Gift : UI_Window
{
    public void ShowWindow()
    {
        Menu_LvlSelection.Instance.giftPanelOpen = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.giftPanelOpen = false;
        SetVisible(false);
    }
}
