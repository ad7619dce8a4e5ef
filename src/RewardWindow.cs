using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Reward window, shown and hidden through its CanvasGroup. The icon is the sprite in icons whose
/// name is the given id.
/// </summary>
public class RewardWindow : UI_Window
{
    [SerializeField] private TextMeshProUGUI text_title;
    [SerializeField] private TextMeshProUGUI text_desc;
    [SerializeField] private Image image_icon;
    [SerializeField] private Sprite[] icons;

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
}
