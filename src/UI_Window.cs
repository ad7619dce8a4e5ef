using UnityEngine;

/// <summary>
/// A window shown and hidden through the CanvasGroup on its object (alpha, interactable and
/// blocksRaycasts together), hidden from the start.
/// </summary>
public class UI_Window : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        SetVisible(false);
    }

    protected void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
