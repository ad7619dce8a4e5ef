using UnityEngine;
using TMPro;

/// <summary>
/// Unlock window for a locked world, shown and hidden through its CanvasGroup. The price is
/// unlockPrice of the tapped level; Unlock pays it and unlocks the waypoint's world, or opens the
/// store when the coins are too few.
/// </summary>
public class Menu_WindowUnlockLvl : UI_Window
{
    [SerializeField] private TextMeshProUGUI text_price;

    private int price;
    private Menu_WaypointController waypointController;

    public void SetWindow(int _lvlNumber, Menu_WaypointController _waypointController)
    {
        waypointController = _waypointController;
        price = SavingScript.instance.unlockPrice[_lvlNumber];
        text_price.text = price.ToString() + " <sprite=0>";
    }

    public void ShowWindow()
    {
        SetVisible(true);
    }

    public void Exit()
    {
        Menu_LvlSelection.Instance.unlockLvlWindowShowed = false;
        SetVisible(false);
    }

    public void Unlock()
    {
        SavingScript savingScript = SavingScript.instance;
        if (savingScript.coins >= price)
        {
            savingScript.coins -= price;
            savingScript.unlockedLocks[waypointController.worldNumber] = 1;
            savingScript.SaveAllData();
            Menu_LvlSelection.Instance.UpdateCoinsText();
            Exit();
        }
        else
        {
            Store.Instance.ShowStore();
        }
    }
}
