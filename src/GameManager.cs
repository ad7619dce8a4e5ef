using UnityEngine;

/// <summary>
/// Holds the level's spawn point: its start at first, then the last checkpoint passed.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    public Transform LevelSpawnPoint;

    private void Awake()
    {
        instance = this;
        if (LevelSpawnPoint == null)
        {
            LevelSpawnPoint = transform;
        }
    }
}
