/*
 * Steps only along x toward the player, keeping its y and z; Respawn returns it to where it stood
 * at Awake, and Instance holds the last one awakened.
 */
using UnityEngine;

/// <summary>
/// Chasing boss of levels 9 and 41: while canMove it follows the player along x.
/// </summary>
public class Boss_1 : MonoBehaviour
{
    public static Boss_1 Instance { get { return instance; } }
    private static Boss_1 instance = null;

    public bool canMove;
    public float speed = 90f;

    private Vector3 startPosition;

    private void Awake()
    {
        instance = this;
        startPosition = transform.position;
    }

    private void Update()
    {
        if (canMove && Player.Instance != null)
        {
            // MoveTowards never overshoots: at speed 90 and 60 fps each frame moves at most 1.5
            // units, then stops on the player's x.
            float x = Mathf.MoveTowards(transform.position.x, Player.Instance.transform.position.x, speed * Time.deltaTime);
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
    }

    public void Respawn()
    {
        transform.position = startPosition;
    }
}
