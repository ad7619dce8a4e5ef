using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes its Image: the colour jumps to flashColor and fades back to its own over flashTime.
/// </summary>
public class ImageFlasher : MonoBehaviour
{
    public Color flashColor = Color.white;
    public float flashTime = 0.3f;

    private Image image;
    private Color normalColor;

    private void Awake()
    {
        image = GetComponent<Image>();
        normalColor = image.color;
    }

    public void FlashMe()
    {
        StartCoroutine(Flash());
    }

    private IEnumerator Flash()
    {
        float t = 0f;
        while (t < flashTime)
        {
            image.color = Color.Lerp(flashColor, normalColor, t / flashTime);
            t += Time.deltaTime;
            yield return null;
        }
        image.color = normalColor;
    }
}
