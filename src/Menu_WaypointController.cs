using UnityEngine;

/// <summary>
/// A level's waypoint on the map. Needs a collider for taps; the character's trigger check wants
/// a trigger tagged menu_waypoint on this object or a child.
/// </summary>
public class Menu_WaypointController : MonoBehaviour
{
    public int lvlNumber;
    public int worldNumber;

    /// <summary>
    /// A locked world opens the unlock window. A reached level of an unlocked world becomes the
    /// target: the character walks there and the play button waits for it, or shows at once when
    /// it already stands there. Other levels do nothing.
    /// </summary>
    private void OnMouseDown()
    {
        SavingScript savingScript = SavingScript.instance;
        Menu_LvlSelection menu_LvlSelection = Menu_LvlSelection.Instance;

        if (savingScript.unlockedLocks[worldNumber] == 0)
        {
            menu_LvlSelection.ShowUnlockLvlWindow(lvlNumber, this);
        }
        else if (lvlNumber <= savingScript.completedLvls)
        {
            SoundManager.Instance.PickLevel();
            savingScript.targetLvl = lvlNumber;
            // Stopped, the character is pinned to the waypoint it stands in.
            bool there = savingScript.activeLvl == lvlNumber;
            FindObjectOfType<Menu_BunnyController>().moving = !there;
            menu_LvlSelection.button_play.SetActive(there);
        }
    }
}
