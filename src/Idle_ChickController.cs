/*
 * Drives one chick in the idle scene. It spawns with an animation, unfreezes its rigidbody after a
 * second, and hops by impulse whenever the ground check reports a landing. After its first landing
 * it walks along x toward random points near its assigned building or the origin. Its building
 * index is saved and loaded under a key built from idx, and Idle_Controller assigns buildings and
 * sets idx.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Idle_ChickController : MonoBehaviour
{
    Rigidbody2D rigidbody;
    SpriteRenderer renderer;
    [HideInInspector] public Animator animator;
    Animator anim_heart;
    [SerializeField] public GameObject actual_target;
    [SerializeField] GameObject heart;
    [SerializeField] Vector2  temp_target;
    [SerializeField] bool faceRight = true, flyingActive;
    public bool touchGround = true, targetSet, firstGroundTouch, assigned, spawnedFromSky;
    [SerializeField] float move_speed, fly_height;
    public int buildingIdx = -1, idx;
    /// <summary>
    /// Positions from the previous frame, compared in FlipSprite to pick the facing.
    /// </summary>
    float x_current, x_previous;


    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        anim_heart = heart.GetComponent<Animator>();
    }

    private void Start()
    {
        SetNewTarget();
        animator.Play("ChickSpawn");
        Invoke("ActivateChick", 1f);


        // flyingActive is false unless set in the inspector, so normally the hop loop starts here.
        if (!flyingActive)
        {
            StartCoroutine(Fly());
        }
    }

    /// <summary>
    /// The net effect is FreezeRotation alone, which clears any position freeze the prefab spawned
    /// with.
    /// </summary>
    private void ActivateChick()
    {
        rigidbody.constraints = RigidbodyConstraints2D.None;
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    private void Update()
    {
        // Set by Idle_ChickGroundCheck, so chicks do not walk while still falling in.
        if (firstGroundTouch)
        {
            MoveToTarget();
            FlipSprite();
        }

    }

    void FlipSprite()
    {
        x_current = transform.position.x;

        // Moving right gives flipX false. Moving left or standing still gives flipX true.
        if (x_current > x_previous)//flip left
        {
            renderer.flipX = false;
            faceRight = false;
        }
        else//flip right
        {
            renderer.flipX = true;
            faceRight = true;
        }
        x_previous = transform.position.x;
    }

    void MoveToTarget()
    {

        if (targetSet)
        {
            // Only x moves. The y stays with the current position so physics hops are not
            // overridden.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(temp_target.x, transform.position.y), move_speed * Time.deltaTime);

            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(temp_target.x, 0)) < .2f)
            {
                SetNewTarget();
            }
        }
    }

    void SetNewTarget()//find random point left or right of the target
    {
        targetSet = false;
        float x_offset;

        // The int overload gives -40 to 39. For example, a target at x = 10 with offset -25 gives
        // a point at x = -15.
        x_offset = Random.Range(-40,40);

        if (actual_target != null)//if has target go near target
        {
            temp_target = new Vector2( actual_target.transform.position.x + x_offset, transform.position.y);
            targetSet = true;
        }
        else//go random
        {
            temp_target = new Vector2(0 + x_offset, transform.position.y);
            targetSet = true;
        }
    }

    IEnumerator Fly()
    {
        flyingActive = true;
        while (true)
        {
            float delayColdown = Random.Range(.5f, 2f);

            if (touchGround)
            {
                // Jump strength varies from 0.5 to 1.5 times fly_height. touchGround stays false
                // until the ground trigger resets it.
                rigidbody.AddForce(transform.up * fly_height * Random.Range(.5f, 1.5f), ForceMode2D.Impulse);
                animator.SetBool("fly", false);
                touchGround = false;
            }

            yield return new WaitForSeconds(delayColdown);
        }
    }

    public void HeartAnim()
    {
        heart.SetActive(true);
        anim_heart.Play("HeartSpawn");

        Invoke("HideHeart", 1);
    }

    void HideHeart()
    {
        heart.SetActive(false);
    }


    void Save()
    {
        // For example, idx 3 stores its building index under "C23". A value of -1 means
        // unassigned.
        SavingScript.instance.SaveInt(buildingIdx, "C2" + idx);
    }

    public void Load()
    {
        buildingIdx = SavingScript.instance.LoadInt("C2" + idx, -1);
        if (buildingIdx != -1)
        {
            assigned = true;
            actual_target = Idle_Controller.Instance.buildings[buildingIdx].gameObject;
            Idle_Controller.Instance.buildings[buildingIdx].chicks++;
            // A loaded chick appears 5 units above its building and counts toward that building's
            // chicks.
            transform.position = new Vector2(actual_target.transform.position.x, actual_target.transform.position.y + 5);
        }
        else if (!spawnedFromSky)
        {
            transform.position = new Vector2(Random.Range(-10f, 10f), -114.5f);
        }
    }

    private void OnEnable()
    {
        // Subscribing only while enabled keeps disabled or destroyed chicks out of SavingScript's
        // save event.
        SavingScript.saveAllDataEvent += Save;
    }
    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
    }
}
