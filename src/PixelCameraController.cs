using UnityEngine;

/// <summary>
/// On the camera: its x and y follow the target (the player when not set) while canFollow and the
/// player runs (playerStart), so a cutscene's own framing stands while it has taken control.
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
        if (canFollow && target != null && Player.Instance != null && Player.Instance.playerStart)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
