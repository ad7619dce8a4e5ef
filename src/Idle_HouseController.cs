using UnityEngine;

/// <summary>
/// A village building: its level (0 = not built), its chicks and their room. Its diamonds are
/// lvl x chicks; claiming them sends its coin popups to the coin counter, carrying the coins.
/// </summary>
public class Idle_HouseController : MonoBehaviour
{
    public int lvl;
    public int chicks;
    public int chicks_capacity;

    // UI popups, inactive until a claim; they start at the building's screen point.
    [SerializeField] private CoinPopup[] coinPopups;

    /// <summary>
    /// The diamonds become pending coins (coinsAmountToAdd), shared among the popups not in
    /// flight; each popup credits its share when it reaches the counter. With no popup free the
    /// coins are credited at once.
    /// </summary>
    public void ClaimDiamonds()
    {
        SavingScript savingScript = SavingScript.instance;
        int diamonds = lvl * chicks;
        if (diamonds <= 0)
        {
            return;
        }

        int free = 0;
        for (int i = 0; i < coinPopups.Length; i++)
        {
            if (!coinPopups[i].gameObject.activeSelf)
            {
                free++;
            }
        }
        free = Mathf.Min(free, diamonds);

        if (free == 0)
        {
            savingScript.coins += diamonds;
            Idle_UI.Instance.UpdateTexts();
            return;
        }

        savingScript.coinsAmountToAdd += diamonds;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        int sent = 0;
        for (int i = 0; i < coinPopups.Length && sent < free; i++)
        {
            CoinPopup popup = coinPopups[i];
            if (!popup.gameObject.activeSelf)
            {
                // The remainder goes to the first popups, so the shares add up to the diamonds.
                popup.amountInOnePopup = diamonds / free + (sent < diamonds % free ? 1 : 0);
                popup.target = Idle_UI.Instance.text_coins.gameObject;
                popup.transform.position = screenPos;
                popup.gameObject.SetActive(true);
                sent++;
            }
        }
    }
}
