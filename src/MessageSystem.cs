using UnityEngine;
using TMPro;

/// <summary>
/// Message window, shown and hidden through its CanvasGroup. A message that can't be closed (the
/// purchase wait) hides the close button and sets messageActive until ExitMessage.
/// </summary>
public class MessageSystem : UI_Window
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
    protected override void Awake()
    {
        instance = this;
        base.Awake();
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
}
