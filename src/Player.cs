using UnityEngine;

/// <summary>
/// The running character of a level. It runs along x in direction moveX while alive; playerStart
/// tells whether the player has control (the castle cutscenes take it away and let the run go on
/// until they zero moveX).
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Instance { get { return instance; } }
    private static Player instance = null;

    /// <summary>
    /// -1 left, 0 stopped, 1 right.
    /// </summary>
    public int moveX;
    public bool playerStart;
    public bool playerDead;
    public float speed = 100f;
    /// <summary>
    /// The sprite to face; its own SpriteRenderer when not set in the scene.
    /// </summary>
    public SpriteRenderer spriteRenderer;

    private Rigidbody2D rb;

    private void Awake()
    {
        instance = this;
        rb = GetComponent<Rigidbody2D>();
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        float vx = playerDead ? 0 : moveX * speed;

        // With a body the run is its x velocity (gravity keeps the y), else the transform moves.
        if (rb != null)
        {
            rb.velocity = new Vector2(vx, rb.velocity.y);
        }
        else
        {
            transform.position = transform.position + new Vector3(vx * Time.deltaTime, 0, 0);
        }
    }

    public void StartPlayerRun(int _dir)
    {
        moveX = _dir;
        if (_dir != 0)
        {
            TurnSprite(_dir);
        }
    }

    public void TurnSprite(int _dir)
    {
        spriteRenderer.flipX = _dir < 0;
    }

    public void Die()
    {
        if (playerDead)
            return;

        playerDead = true;
        Stop();
        SoundManager.Instance.BunnyDeathSound();
        Level_UI.Instance.RevivePanelStatus(true);
    }

    /// <summary>
    /// Back at the spawn point (the start or the last checkpoint), alive and waiting for a tap.
    /// </summary>
    public void Respawn()
    {
        transform.position = GameManager.instance.LevelSpawnPoint.position;
        playerDead = false;
        Stop();
        Level_UI.Instance.TapToStartStatus(true);
    }

    private void Stop()
    {
        moveX = 0;
        if (rb != null)
        {
            rb.velocity = Vector2.zero;
        }
    }
}
