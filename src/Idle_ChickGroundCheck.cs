/*
 * Marks the parent chick as grounded, enabling walking and the next hop, whenever this trigger
 * enters a Floor-tagged collider.
 */
using UnityEngine;

public class Idle_ChickGroundCheck : MonoBehaviour
{
    Idle_ChickController idle_ChickController;

    private void Awake()
    {
        idle_ChickController = GetComponentInParent<Idle_ChickController>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Floor"))
        {
            idle_ChickController.touchGround = true;
            idle_ChickController.firstGroundTouch = true;
            idle_ChickController.animator.SetBool("fly", true);
        }
    }
}
