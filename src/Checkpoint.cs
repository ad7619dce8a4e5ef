using UnityEngine;

/// <summary>
/// When the player passes it, it becomes the spawn point; a revive there runs in spawnDirection.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public int spawnDirection = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && GameManager.instance.LevelSpawnPoint != transform)
        {
            GameManager.instance.LevelSpawnPoint = transform;
            SoundManager.Instance.CheckpointSound();
        }
    }
}
