/*
 * Drives a cutscene chick that hops at random intervals and wanders left and right around a
 * target. Start picks the first wander point, unfreezes the body after 1 s and starts the hop
 * loop. The child ground-check script sets touchGround and firstGroundTouch on landing. Only after
 * that first landing does Update walk toward wander points and flip the sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneChickController : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private SpriteRenderer renderer;
    [HideInInspector] public Animator animator;

    [SerializeField] public GameObject actual_target;
    [SerializeField] private Vector2 temp_target;

    [SerializeField] private bool faceRight = true;

    [SerializeField] private bool flyingActive;

    public bool targetSet;
    public bool touchGround = true;
    public bool firstGroundTouch = false;

    [SerializeField] private float move_speed;
    [SerializeField] private float fly_height;

    public int idx;
    public int buildingIdx = -1;

    private float x_current;
    private float x_previous;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        SetNewTarget();

        Invoke("ActivateChick", 1f);

        if (!flyingActive)
        {
            StartCoroutine(Fly());
        }
    }

    private void ActivateChick()
    {
        // The second assignment replaces the first, so the net result is only rotation frozen,
        // which frees the body to move and fall.
        rigidbody.constraints = RigidbodyConstraints2D.None;

        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }
    // Update is called once per frame
    void Update()
    {
        if (firstGroundTouch == true)
        {
            MoveToTarget();

            FlipSprite();
        }
    }

    private void FlipSprite()
    {
        x_current = transform.position.x;

        // x_previous starts at 0 and is refreshed every frame, so this compares against last
        // frame's x; a chick that has not moved counts as not moving right.
        if (x_current > x_previous)
        {
            renderer.flipX = false;
            faceRight = false;
        }
        else
        {
            renderer.flipX = true;
            faceRight = true;
        }

        x_previous = transform.position.x;
    }

    private void MoveToTarget()
    {
        if (targetSet == true)
        {
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(temp_target.x, transform.position.y), move_speed * Time.deltaTime);

            // Only x is compared, so height gained from hopping does not delay arrival.
            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(temp_target.x, 0)) < 0.2f)
            {
                SetNewTarget();
            }
        }
    }

    private void SetNewTarget()
    {
        targetSet = false;
        // The integer overload excludes the upper bound, giving a whole-number offset from -40 to
        // 39.
        float randomOffset = Random.Range(-40, 40);

        if (actual_target != null)
        {
            temp_target = new Vector2(actual_target.transform.position.x + randomOffset, transform.position.y);
            targetSet = true;
        }
        else
        {
            temp_target = new Vector2(0 + randomOffset, transform.position.y);
            targetSet = true;
        }
    }

    IEnumerator Fly()
    {
        flyingActive = true;

        while (true)
        {
            float randomDelay = Random.Range(0.5f, 2f);

            // A hop is applied only while grounded and the flag is cleared at once, so each ground
            // contact yields at most one impulse.
            if (touchGround == true)
            {
                rigidbody.AddForce(transform.up * fly_height * Random.Range(0.5f, 1.5f), ForceMode2D.Impulse);
                animator.SetBool("fly", false);
                touchGround = false;
            }

            yield return new WaitForSeconds(randomDelay);
        }
    }
}
