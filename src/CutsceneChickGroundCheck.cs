/*
 * Child trigger that, on touching the assigned floor object, marks the parent chick as grounded,
 * allows its walking to begin and sets the animator's fly flag.
 */
using UnityEngine;

public class CutsceneChickGroundCheck : MonoBehaviour
{
    private CutsceneChickController cutscene_ChickController;

    public GameObject floor;

    private void Awake()
    {
        cutscene_ChickController = GetComponentInParent<CutsceneChickController>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == floor)
        {
            cutscene_ChickController.touchGround = true;
            cutscene_ChickController.firstGroundTouch = true;
            cutscene_ChickController.animator.SetBool("fly", true);
        }
    }
}
