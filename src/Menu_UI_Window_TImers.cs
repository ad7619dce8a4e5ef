using UnityEngine;

/// <summary>
/// Map timers window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_UI_Window_TImers : MonoBehaviour
{
    private static Menu_UI_Window_TImers instance = null;
    public static Menu_UI_Window_TImers Instance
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
        Menu_LvlSelection.Instance.timersWindowShowed = true;
        SetVisible(true);
    }

    public void ExitWindow()
    {
        Menu_LvlSelection.Instance.timersWindowShowed = false;
        SetVisible(false);
    }

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
