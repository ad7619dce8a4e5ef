/*
 * Forwards a mouse or touch press on this object's collider, through Unity's OnMouseDown, to
 * ClaimDiamonds on the Idle_HouseController found on this object or its parents at Start.
 */
using UnityEngine;

public class TouchCheck_building : MonoBehaviour
{
    private Idle_UI idle_ui;

    private Idle_HouseController idle_HouseController;

    private SavingScript savingScript;

    public GameObject foodIcon_target;

    // Start is called before the first frame update
    void Start()
    {
        idle_ui = Idle_UI.Instance;
        idle_HouseController = GetComponentInParent<Idle_HouseController>();
        savingScript = SavingScript.instance;
    }

    private void OnMouseDown()
    {
        idle_HouseController.ClaimDiamonds();
    }
}
