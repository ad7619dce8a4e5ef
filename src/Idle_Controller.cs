/*
 * Spawns the saved chicks at startup, then adds queued chicks from the sky one by one. After that
 * it gives each unassigned chick the first built building with room. It also recomputes the
 * population cap from building levels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Idle_Controller : MonoBehaviour
{
    private static Idle_Controller instance = null;
    public static Idle_Controller Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
    }

    Idle_UI idle_UI;

    public List<Idle_HouseController> buildings;
    public List<Idle_ChickController> chicks;

    [SerializeField] GameObject prefab_chick, prefab_heart;
    int chicksPopulationOnStart;

    private void Start()
    {
        idle_UI = Idle_UI.Instance;

        PopulateChicksArray();

        StartCoroutine(AddChicksFromQueue());

    }

    /// <summary>
    /// Indexing by i assumes the chicks list starts empty, so list position, idx and save key stay
    /// equal.
    /// </summary>
    void PopulateChicksArray()
    {
        for (int i = 0; i < SavingScript.instance.chicks; i++)
        {
            GameObject newChick = Instantiate(prefab_chick, Vector2.zero, Quaternion.identity);

            chicks.Add(newChick.GetComponent<Idle_ChickController>());
            chicks[i].idx = i;
            chicks[i].GetComponent<SpriteRenderer>().sortingOrder = chicks[i].idx;
            chicks[i].Load();
        }

        
        chicksPopulationOnStart = SavingScript.instance.chicks;
    }

    /// <summary>
    /// Numbering continues after the saved population. For example, 3 saved and 2 queued chicks
    /// give idx 3 and 4, and SavingScript.chicks ends at 5.
    /// </summary>
    IEnumerator AddChicksFromQueue()
    {
        WaitForSeconds wait = new WaitForSeconds(.2f);
        
        yield return new WaitForSeconds(1.2f);
        
        for (int i = 0; i < SavingScript.instance.chicksInQueue; i++)
        {
            GameObject newChick = Instantiate(prefab_chick, new Vector2(Random.Range(-25,25), Random.Range(-25, 25)), Quaternion.identity);

            chicks.Add(newChick.GetComponent<Idle_ChickController>());
            chicks[i + chicksPopulationOnStart].idx = i + chicksPopulationOnStart;
            chicks[i + chicksPopulationOnStart].GetComponent<SpriteRenderer>().sortingOrder = chicks[i + chicksPopulationOnStart].idx;
            chicks[i + chicksPopulationOnStart].spawnedFromSky = true;

            SavingScript.instance.chicks++;
            idle_UI.UpdateTexts();

            yield return wait;
        }

        // The queue is cleared only after every queued chick has spawned.
        SavingScript.instance.chicksInQueue = 0;

        // The one-second delay lets the new chicks settle before assignment.
        Invoke("AssignChicksToBuildings", 1f);
    }

    public void AssignChicksToBuildings()
    {
        for (int i = 0; i < chicks.Count; i++)
        {
            if (!chicks[i].assigned)//chick has no assigned building
            {
                for (int j = 0; j < buildings.Count; j++)
                {
                    // Buildings are tried in list order. Level 0 counts as unbuilt, and a chick
                    // with no room anywhere stays unassigned.
                    if (buildings[j].chicks < buildings[j].chicks_capacity && buildings[j].lvl > 0)//new chick has room in building
                    {
                        buildings[j].chicks++;

                        chicks[i].actual_target = buildings[j].gameObject;

                        Instantiate(prefab_heart, chicks[i].transform.position, Quaternion.identity);

                        chicks[i].buildingIdx = j;
                        chicks[i].assigned = true;

                        chicks[i].HeartAnim();

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only buildings with a level above 0 add their capacity. For example, built capacities 4 and
    /// 6 give chicksMax 10.
    /// </summary>
    public void CountMaxChicks()
    {
        SavingScript.instance.chicksMax = 0;
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].lvl > 0)
            {
                SavingScript.instance.chicksMax += buildings[i].chicks_capacity;
            }
        }
        Idle_UI.Instance.UpdateTexts();

    }
}
