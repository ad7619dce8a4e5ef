/*
 * Flies a chick icon from where it appeared to the level-selection home button. After Start it
 * eases to a random point at a fixed radius around its start, waits a random 0 to 1.2 s, then
 * eases toward the button. Within 1 unit of the button it flashes the button, moves one chick from
 * chicksFromLastLvl to chicksInQueue, refreshes the chick text and disables itself.
 */
using UnityEngine;

public class ChickIconAddEffect : MonoBehaviour
{
    private SavingScript savingScript;
    Menu_LvlSelection menu_LvlSelection;

    Vector3 startPos;
    Vector3 middlePos;
    public float phase1_speed;
    public float phase2_speed;



    public float radius;

    float startTime;
    bool target_1_reached;
    bool target_2_reached;
    bool invoked;
    GameObject target;
    RectTransform rectTransform;

    public float smoothTime_1;
    public float maxSpeed_1;
    public float deltaTime_1;
    /// <summary>
    /// Shared by both stages, so stage two starts with whatever velocity stage one left behind.
    /// </summary>
    private Vector2 velocity = Vector3.zero;

    public float smoothTime_2;
    public float maxSpeed_2;
    public float deltaTime_2;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        menu_LvlSelection = Menu_LvlSelection.Instance;
        target = menu_LvlSelection.button_home;
        savingScript = SavingScript.instance;
        startPos = transform.position;
        middlePos = RandomCircle(startPos, radius);
        startTime = 0;

        // Moves the icon to the second place among its siblings, which sets where it draws in the
        // UI order.
        transform.SetSiblingIndex(1);
    }

    Vector3 RandomCircle(Vector2 center, float radius)
    {
        float randomRot = Random.value * 360;
        Vector2 pos;
        pos.x = center.x + radius * Mathf.Sin(randomRot * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(randomRot * Mathf.Deg2Rad);
        return pos;
    }

    void Update()
    {
        if (target_1_reached)
        {
            if (Vector2.Distance(transform.position, target.transform.position) >= 1f)
            {
                MoveToTarget_2();
            }
            else
            {
                // target_2_reached lets the chick count change at most once per object, since
                // nothing here clears it.
                if (!target_2_reached)
                {
                    menu_LvlSelection.imageFlasher_homeButton.FlashMe();
                    startTime = 0;
                    savingScript.chicksInQueue++;
                    savingScript.chicksFromLastLvl--;
                    menu_LvlSelection.UpdateChicksText();
                    target_2_reached = true;
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (Vector2.Distance(transform.position, middlePos) >= 0.1f)
            {
                MoveToTarget_1();
            }
            else
            {
                // One delayed call per wait: invoked stays set until ResetMiddlePos.
                if (!invoked)
                {
                    Invoke("ChangeBool", Random.Range(0, 1.2f));
                    invoked = true;
                }
                startTime = 0;
            }
        }
    }

    private void ChangeBool()
    {
        target_1_reached = true;
    }

    public void ResetMiddlePos()
    {
        middlePos = RandomCircle(startPos, radius);
        target_1_reached = false;
        invoked = false;
    }

    void MoveToTarget_1()
    {
        // deltaTime_1 and deltaTime_2 are passed as the step time, so each frame advances by a
        // fixed amount whatever the real frame time.
        transform.position = Vector2.SmoothDamp(transform.position, middlePos, ref velocity, smoothTime_1, maxSpeed_1, deltaTime_1);
        startTime += phase1_speed;
    }

    private void MoveToTarget_2()
    {
        transform.position = Vector2.SmoothDamp(transform.position, target.transform.position, ref velocity, smoothTime_2, maxSpeed_2, deltaTime_2);
        startTime += phase2_speed;

    }
}
