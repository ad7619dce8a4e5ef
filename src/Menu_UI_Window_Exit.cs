using UnityEngine;

/// <summary>
/// Map exit window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// Quit ends the game.
/// </summary>
public class Menu_UI_Window_Exit : UI_Window
{
    public void ShowWindow()
    {
        Menu_LvlSelection.Instance.exitPanelOpen = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.exitPanelOpen = false;
        SetVisible(false);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
