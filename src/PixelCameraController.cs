using UnityEngine;

/// <summary>
/// On the camera: its x and y follow the target (the player when not set) while canFollow.
/// </summary>
public class PixelCameraController : MonoBehaviour
{
    public static PixelCameraController instance = null;

    public bool canFollow = true;
    public Transform target;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (target == null && Player.Instance != null)
        {
            target = Player.Instance.transform;
        }
    }

    private void LateUpdate()
    {
        if (canFollow && target != null)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
