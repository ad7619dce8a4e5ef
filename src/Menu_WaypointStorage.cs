using UnityEngine;

/// <summary>
/// The map's waypoints in level order: waypoints[n] is level n's waypoint.
/// </summary>
public class Menu_WaypointStorage : MonoBehaviour
{
    private static Menu_WaypointStorage instance = null;
    public static Menu_WaypointStorage Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject[] waypoints;

    private void Awake()
    {
        instance = this;
    }
}
