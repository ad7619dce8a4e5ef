/*
 * Animates a food icon that flies into a counter and credits food when it arrives. In phase one it
 * eases from its spawn point to a random point on a ring around it using SmoothDamp. After a 0.8
 * to 0.85 s pause set by Invoke, phase two follows a quadratic Bezier curve, bowed to a random
 * side, to the target, in screen coordinates when worldTarget is set. On arrival, or when the
 * food-mode exit event fires while it is active, it moves amountInOnePopup from SavingScript's
 * pending amount into food, refreshes Idle_UI and deactivates itself. OnEnable reseeds the path so
 * the object can be reused.
 */
using UnityEngine;

public class FoodPopup : MonoBehaviour
{
    //1-st phase - move to the random position around target
    public Vector3 startPos;
    public Vector3 middlePos;
    public Vector3 endPos;

    public float phase1_speed;

    //2-nd phase - follow curved trajectory to the target position
    public float phase2_startSpeed;
    public float phase2_speed_step;

    //middle position calculation parameters
    public float radiusMin;
    public float radiusMax;

    //calculating points
    public float height_min;
    public float height_max;
    private float height;

    //private values
    private float phase2_speed;
    private float startTime;
    private float cTime;
    /// <summary>
    /// Switches Update from phase one to phase two; it is set only by ChangeBool through Invoke and
    /// cleared by ResetMiddlePos.
    /// </summary>
    private bool target_1_reached;

    /// <summary>
    /// Makes sure the pause Invoke is scheduled once per trip, rather than on every frame the icon
    /// spends at middlePos.
    /// </summary>
    private bool invoked;

    public GameObject target;
    private RectTransform rectTransform;

    [HideInInspector]
    public Idle_HouseController idle_HouseController;

    private Idle_UI idle_UI;
    [HideInInspector]
    public int amountInOnePopup;
    private SoundManager soundManager;
    private SavingScript savingScript;

    //for the first stage of the movement
    public float smoothTime_1;
    public float maxSpeed_1;
    public float deltaTime_1;
    private Vector2 velocity = Vector2.zero;
    bool soundPlayed;

    //is it for world target?
    public bool worldTarget;

    //calculate once
    private Vector3 point_0;
    private Vector3 point_1;
    private Vector3 point_2;
    private Vector3 point_3;
    private Vector3 point_4;

    /// <summary>
    /// Bezier parameter: 0 at middlePos and 1 at point_2.
    /// </summary>
    private float count;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    /// <summary>
    /// On the first enable, OnEnable runs before Start, so Start rolls middlePos and the curve a
    /// second time. target must already be assigned for points to be calculated here.
    /// </summary>
    void Start()
    {
        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        idle_UI = Idle_UI.Instance;
        startPos = transform.position;
        middlePos = RandomCircle(startPos);
        startTime = 0.0f;
        phase2_speed = phase2_startSpeed;
        if (target != null)
        {
            CalculatePoints();
        }
    }
    /// <summary>
    /// The control point is the midpoint plus the start-to-end vector crossed with plus or minus
    /// forward times height. This lies perpendicular to the path in the XY plane, at a distance of
    /// path length times height. Example: point_0 (0,0,0), point_2 (100,0,0) and height 0.5 give
    /// point_1 (50,-50,0) on side 0 and (50,50,0) on side 1.
    /// </summary>
    void CalculatePoints()
    {
        point_0 = middlePos;
        if (worldTarget)
        {
            // The world target is converted to screen space once here, while Update converts it
            // again every frame for its distance check.
            point_2 = Camera.main.WorldToScreenPoint(target.transform.position);
        }
        else
        {
            point_2 = target.transform.position;
        }
        point_3 = point_2 - point_0;
        point_4 = point_0 + (point_2 - point_0) / 2f;

        // Random.Range with ints excludes the maximum, so side is 0 or 1 with equal odds.
        int side = Random.Range(0, 2);
        height = Random.Range(height_min, height_max);
        if (side == 0)
        {
            point_1 = Vector3.Cross(point_3, Vector3.forward * height) + point_4;
        }
        else
        {
            point_1 = Vector3.Cross(point_3, -Vector3.forward * height) + point_4;
        }
    }
    /// <summary>
    /// SoundManager is fetched here if missing, because on the first enable Start has not cached it
    /// yet. The exit event subscription lasts until OnDisable, so only active popups respond.
    /// </summary>
    void OnEnable()
    {
        startPos = transform.position;
        if (target != null)
        {
            ResetMiddlePos();
            if (soundManager == null)
            {
                soundManager = SoundManager.Instance;
            }
            soundManager.OtherIconDropSound();
        }
        // Cleared so each trip plays the arrival sound once.
        soundPlayed = false;

        Idle_UI.exitFoodModeEvent += DeactivatePopupOnExit;
    }
    void OnDisable()
    {
        Idle_UI.exitFoodModeEvent -= DeactivatePopupOnExit;
    }
    private Vector3 RandomCircle(Vector2 center)
    {
        // Picks a point on a ring between radiusMin and radiusMax, in degrees with 0 straight up.
        // radius 10, randomRot 90 gives center + (10, 0). The result's z is 0.
        float radius = Random.Range(radiusMin, radiusMax);
        float randomRot = Random.value * 360;
        Vector2 pos;
        pos.x = center.x + radius * Mathf.Sin(randomRot * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(randomRot * Mathf.Deg2Rad);
        return pos;
    }
    /// <summary>
    /// Phase one runs until the icon is within 0.1 of middlePos. Phase two measures against the
    /// target's live position and deactivates within 0.2.
    /// </summary>
    void Update()
    {
        if (target != null)
        {
            if (target_1_reached)
            {
                float f_dist;

                if (worldTarget)
                {
                    f_dist = Vector2.Distance(transform.position, Camera.main.WorldToScreenPoint(target.transform.position)); // deactivate when the coin has reached current counter
                }
                else
                {
                    f_dist = Vector2.Distance(transform.position, target.transform.position); // deactivate when the coin has reached current counter
                }
                if (f_dist >= 0.2f)// deactivate when the coin has reached current counter
                {
                    MoveToTarget_2();
                }
                else
                {
                    DeactivatePopup();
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
                    if (!invoked)
                    {
                        Invoke("ChangeBool", Random.Range(0.8f, 0.85f));
                        invoked = true;
                    }
                    startTime = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// The activeInHierarchy check turns repeated calls into no-ops. Crediting example: pending 30
    /// with amount 10 leaves pending at 20 and adds 10 to food. Nothing is credited when pending is
    /// 0 or less.
    /// </summary>
    void DeactivatePopup()
    {
        if (gameObject.activeInHierarchy)
        {
            startTime = 0;
            cTime = 0;
            if (savingScript.foodAmountToAdd > 0)
            {
                savingScript.foodAmountToAdd -= amountInOnePopup;
                savingScript.food += amountInOnePopup;
                idle_UI.UpdateTexts();
            }
            // MoveToTarget_2 keeps raising phase2_speed, so it is reset for the next trip.
            phase2_speed = phase2_startSpeed;
            if (!soundPlayed)
            {
                soundManager.OtherIconAddSound();
                soundPlayed = true;
            }
            // Deactivating triggers OnDisable, which removes the exit-event subscription.
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Credits like DeactivatePopup but plays no arrival sound, for icons still in flight when food
    /// mode exits. Unsubscribing while the event runs is fine, because a C# multicast delegate's
    /// invocation list is fixed when it is raised.
    /// </summary>
    void DeactivatePopupOnExit()
    {
        if (gameObject.activeInHierarchy)
        {
            startTime = 0;
            cTime = 0;
            if (savingScript.foodAmountToAdd > 0)
            {
                savingScript.foodAmountToAdd -= amountInOnePopup;
                savingScript.food += amountInOnePopup;
                idle_UI.UpdateTexts();
            }
            phase2_speed = phase2_startSpeed;
            gameObject.SetActive(false);
        }
    }
    void ChangeBool()
    {
        target_1_reached = true;
    }
    /// <summary>
    /// target must be set, because CalculatePoints reads it.
    /// </summary>
    public void ResetMiddlePos()
    {
        middlePos = RandomCircle(startPos);
        target_1_reached = false;
        invoked = false;

        count = 0.0f;
        CalculatePoints();
    }
    /// <summary>
    /// Passes deltaTime_1 rather than Time.deltaTime, so each frame advances SmoothDamp by that
    /// fixed step whatever the frame length.
    /// </summary>
    private void MoveToTarget_1()
    {
        transform.position = Vector2.SmoothDamp(transform.position, middlePos, ref velocity, smoothTime_1, maxSpeed_1, deltaTime_1);
        startTime += phase1_speed;
    }
    /// <summary>
    /// Evaluates the quadratic Bezier by nested Lerps. Speed grows by deltaTime/phase2_speed_step
    /// per frame; for example, a start speed of 1 with step 0.5 reaches about 2 after 0.5 s. Lerp
    /// clamps t, so an overshoot lands exactly on point_2, and no movement happens once count
    /// reaches 1.
    /// </summary>
    private void MoveToTarget_2()
    {
        if (count < 1.0f)
        {
            count += phase2_speed * Time.deltaTime;
            phase2_speed += Time.deltaTime / phase2_speed_step;

            Vector3 m1 = Vector3.Lerp(point_0, point_1, count);
            Vector3 m2 = Vector3.Lerp(point_1, point_2, count);

            transform.position = Vector3.Lerp(m1, m2, count);
        }
    }
}
