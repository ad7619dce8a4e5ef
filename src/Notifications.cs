using UnityEngine;

/// <summary>
/// Local notifications. There is no device here, so the permission request is only logged; it
/// is asked once, and PlayerPrefs remembers it.
/// </summary>
public class Notifications : MonoBehaviour
{
    private static Notifications instance = null;
    public static Notifications Instance
    {
        get
        {
            return instance;
        }
    }

    private const string requestedKey = "notifications_requested";

    private void Awake()
    {
        instance = this;
    }

    public void NotificationFirstRequest()
    {
        if (PlayerPrefs.GetInt(requestedKey, 0) == 0)
        {
            Debug.Log("Notifications: asking for notification permission");
            PlayerPrefs.SetInt(requestedKey, 1);
            PlayerPrefs.Save();
        }
    }
}
