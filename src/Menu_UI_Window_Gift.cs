using UnityEngine;

/// <summary>
/// Map gift window, shown and hidden through its CanvasGroup; Menu_LvlSelection's flag follows it.
/// </summary>
public class Menu_UI_Window_Gift : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        SetVisible(false);
    }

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

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
