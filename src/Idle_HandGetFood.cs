/*
 * Caches this object's Image and the shared SavingScript instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Idle_HandGetFood : MonoBehaviour
{
    SavingScript savingScript;
    Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void Start()
    {
        savingScript = SavingScript.instance;
    }
}
