/*
 * Animates a coin reward icon in two stages. On enable it plays a drop sound and picks a random
 * point on a ring around its spawn, which it eases to. About 0.8 s later it follows a curved path
 * to target. On arrival it transfers amountInOnePopup from the pending coinsAmountToAdd into the
 * saved coins, updates the UI text, plays the add sound once and hides itself. Without a target
 * assigned, the icon stays put.
 */
using UnityEngine;

public class CoinPopup : MonoBehaviour
{
    // для смещения

    public Vector3 startPos;
    public Vector3 middlePos;
    public Vector3 endPos;
    public float phase1_speed;
    public float phase2_startSpeed;
    public float phase2_speed_step;

    public float radiusMin;
    public float radiusMax;
    public float height_min;
    public float height_max;
    float height;

    float phase2_speed;
    float startTime;
    float cTime;
    bool target_1_reached;
    bool invoked;
    public GameObject target;
    RectTransform rectTransform;

    [HideInInspector]
    Idle_UI idle_UI;
    [HideInInspector]
    public int amountInOnePopup;
    bool soundPlayed;
    private SavingScript savingScript;
    SoundManager soundManager;

    public float smoothTime_1;
    public float maxSpeed_1;
    public float deltaTime_1;
    /// <summary>
    /// Kept between frames for SmoothDamp. deltaTime_1 is a fixed step, so progress per frame does
    /// not depend on the frame rate.
    /// </summary>
    private Vector2 velocity = Vector3.zero;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        savingScript = SavingScript.instance;
        idle_UI = Idle_UI.Instance;
        startPos = transform.position;
        middlePos = RandomCircle(startPos);
        startTime = 0;
        phase2_speed = phase2_startSpeed;
        if (target != null)
        {
            CalculatePoints();
        }
    }

    Vector3 point_0, point_1, point_2, point_3, point_4;
    /// <summary>
    /// Sets up a quadratic Bézier curve. The control point sits beside the midpoint of the straight
    /// path, at a distance equal to the path length times a random height. A 200-unit path with
    /// height 0.3 puts it 60 units off, on a side chosen at random.
    /// </summary>
    private void CalculatePoints()
    {
        point_0 = middlePos;
        point_2 = target.transform.position;
        point_3 = point_2 - point_0;
        point_4 = point_0 + (point_2 - point_0) / 2;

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
    /// Every enable rolls a fresh ring point and curve. The first enable precedes Start, which
    /// rolls them once more.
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
            soundManager.CoinsDropSound();
        }

        soundPlayed = false;
    }

    /// <summary>
    /// The radius is drawn from [radiusMin, radiusMax]. Sine on x and cosine on y make 0° point
    /// straight up and 90° point right.
    /// </summary>
    Vector3 RandomCircle(Vector2 center)
    {
        float radius = Random.Range(radiusMin, radiusMax);
        float randomRot = Random.value * 360;
        Vector2 pos;
        pos.x = center.x + radius * Mathf.Sin(randomRot * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(randomRot * Mathf.Deg2Rad);
        return pos;
    }

    void Update()
    {
        if (target != null)
        {
            if (target_1_reached)
            {
                // Finishes once within 0.1 units of the target. Coins are credited only while the
                // pending amount is above zero.
                if (Vector2.Distance(transform.position, target.transform.position) >= 0.1f)
                {
                    MoveToTarget_2();
                }
                else
                {
                    startTime = 0;
                    cTime = 0;
                    if (savingScript.coinsAmountToAdd > 0)
                    {
                        savingScript.coinsAmountToAdd -= amountInOnePopup;
                        savingScript.coins += amountInOnePopup;
                        idle_UI.UpdateTexts();
                    }

                    phase2_speed = phase2_startSpeed;
                    if (!soundPlayed)
                    {
                        soundManager.CoinsAddSound();
                        soundPlayed = true;
                    }
                    gameObject.SetActive(false);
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
                    // Schedules the switch to stage two once; the flag is cleared again by
                    // ResetMiddlePos.
                    if (!invoked)
                    {
                        Invoke("ChangeBool", Random.Range(0.8f, 0.85f));
                        invoked = true;
                    }
                    startTime = 0;
                }
            }
        }
    }

    private void ChangeBool()
    {
        target_1_reached = true;
    }

    public void ResetMiddlePos()
    {
        middlePos = RandomCircle(startPos);
        target_1_reached = false;
        invoked = false;
        count = 0;
        CalculatePoints();
    }

    void MoveToTarget_1()
    {
        transform.position = Vector2.SmoothDamp(transform.position, middlePos, ref velocity, smoothTime_1, maxSpeed_1, deltaTime_1);
        startTime += phase1_speed;
    }
    float count;
    /// <summary>
    /// count runs from 0 to 1, advancing faster each frame as phase2_speed grows. Lerping between
    /// the two Lerps traces the curve through point_1, ending on point_2 at count 1.
    /// </summary>
    private void MoveToTarget_2()
    {
        if (count < 1f)
        {
            count += phase2_speed * Time.deltaTime;
            phase2_speed += Time.deltaTime / phase2_speed_step;
            Vector3 m1 = Vector3.Lerp(point_0, point_1, count);
            Vector3 m2 = Vector3.Lerp(point_1, point_2, count);
            transform.position = Vector3.Lerp(m1, m2, count);
        }
    }
}
