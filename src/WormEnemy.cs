using UnityEngine;

public enum Facings { Right, Left }

/// <summary>
/// The level 20 worm boss: runs along x at moveX x MaxRun. Facing turns its sprite.
/// </summary>
public class WormEnemy : MonoBehaviour
{
    public float MaxRun;
    public float moveX;
    /// <summary>
    /// The sprite to face; its own SpriteRenderer when not set in the scene.
    /// </summary>
    public SpriteRenderer spriteRenderer;

    private Facings facing = Facings.Right;
    public Facings Facing
    {
        get
        {
            return facing;
        }
        set
        {
            facing = value;
            spriteRenderer.flipX = value == Facings.Left;
        }
    }

    private void Awake()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        transform.position = transform.position + new Vector3(moveX * MaxRun * Time.deltaTime, 0, 0);
    }
}
