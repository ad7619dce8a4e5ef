using UnityEngine;
using TMPro;

/// <summary>
/// Message window, shown and hidden through its CanvasGroup. A message that can't be closed (the
/// purchase wait) hides the close button and sets messageActive until ExitMessage.
/// </summary>
public class MessageSystem : MonoBehaviour
{
    private static MessageSystem instance = null;
    public static MessageSystem Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField] private TextMeshProUGUI text_title;
    [SerializeField] private TextMeshProUGUI text_message;
    [SerializeField] private GameObject button_close;

    public bool messageActive;
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        SetVisible(false);
    }

    public void ShowMessage(string _title, string _text, bool _closable)
    {
        text_title.text = _title;
        text_message.text = _text;
        button_close.SetActive(_closable);
        messageActive = !_closable;

        if (Menu_LvlSelection.Instance != null)
        {
            Menu_LvlSelection.Instance.messagePanelOpen = true;
        }
        SetVisible(true);
    }

    public void ExitMessage()
    {
        messageActive = false;
        if (Menu_LvlSelection.Instance != null)
        {
            Menu_LvlSelection.Instance.messagePanelOpen = false;
        }
        SetVisible(false);
    }

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
