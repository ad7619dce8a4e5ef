using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Reward window, shown and hidden through its CanvasGroup. The icon is the sprite in icons whose
/// name is the given id.
/// </summary>
public class RewardWindow : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_title;
    [SerializeField] private TextMeshProUGUI text_desc;
    [SerializeField] private Image image_icon;
    [SerializeField] private Sprite[] icons;

    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        SetVisible(false);
    }

    public void ShowReward(string _title, string _text, string _iconId)
    {
        text_title.text = _title;
        text_desc.text = _text;
        for (int i = 0; i < icons.Length; i++)
        {
            if (icons[i].name == _iconId)
            {
                image_icon.sprite = icons[i];
            }
        }
        SetVisible(true);
    }

    /// <summary>
    /// The window's close button.
    /// </summary>
    public void ExitWindow()
    {
        SetVisible(false);
    }

    private void SetVisible(bool _visible)
    {
        canvasGroup.alpha = _visible ? 1 : 0;
        canvasGroup.interactable = _visible;
        canvasGroup.blocksRaycasts = _visible;
    }
}
