using UnityEngine;

/// <summary>
/// Map settings window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_Window_Settings : MonoBehaviour
{
    private static Menu_Window_Settings instance = null;
    public static Menu_Window_Settings Instance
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
        Menu_LvlSelection.Instance.settingsWindowShowed = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.settingsWindowShowed = false;
        SetVisible(false);
    }

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
