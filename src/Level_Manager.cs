/*
 * Holds per-level settings (level number and revive countdown length). In Awake it creates
 * numberOfFireballsToSpawn fireball copies at this object's position, deactivates them and keeps
 * them in the public fireballs list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_Manager : MonoBehaviour
{
    public static Level_Manager Instance { get { return instance; } }
    private static Level_Manager instance = null;
    
    public int levelNumber;
    public int reviveTime;

    //FIREBALLS SPAWNER
    public int numberOfFireballsToSpawn;
    public GameObject prefab_fireball;
    public List<GameObject> fireballs;

    private void Awake()
    {
        instance = this;
        
        InstantiateFireballs();
    }

    private void InstantiateFireballs()
    {
        fireballs = new List<GameObject>();
        // A count of zero or less leaves the list empty.
        for (int i = 0; i < numberOfFireballsToSpawn; i++)
        {
            GameObject fb = Instantiate(prefab_fireball, this.transform.position, Quaternion.identity);
            fireballs.Add(fb);
            fb.SetActive(false);
        }
    }
}
