using UnityEngine;

/// <summary>
/// Shows one skin's sprite sheet on its SpriteRenderer: sheets[n] is skin n's sheet, and setting
/// CurrentSheetIndex swaps the sprite shown.
/// </summary>
public class PlayerSpriteAnimationHelper : MonoBehaviour
{
    public Sprite[] sheets;

    private SpriteRenderer spriteRenderer;
    private int currentSheetIndex;

    public int CurrentSheetIndex
    {
        get
        {
            return currentSheetIndex;
        }
        set
        {
            currentSheetIndex = value;
            spriteRenderer.sprite = sheets[value];
        }
    }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
}
