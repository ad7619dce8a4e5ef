/*
 * Clicking this collider claims the house's diamonds, plays the claim animation, and hides the
 * parent object 0.8 seconds later.
 */
using UnityEngine;

public class Idle_DiamondController : MonoBehaviour
{
    [SerializeField] GameObject controller;//Idle house controller
    Idle_HouseController idle_HouseController;
    Animator animator;

    private void Awake()
    {
        idle_HouseController = controller.GetComponent<Idle_HouseController>();
        animator = GetComponent<Animator>();
    }
    private void OnMouseDown()
    {
        GetDiamonds();
    }

    void GetDiamonds()
    {
        idle_HouseController.ClaimDiamonds();
        animator.SetTrigger("claim");
        Invoke("SetUnactive", .8f);
    }

    void SetUnactive()
    {
        // Deactivates the parent, not this object, so the whole diamond display disappears.
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
