/*
 * Hides its window until at least five levels are completed, and logs the unlock price indexed one
 * past completedLvls.
 */
using UnityEngine;

public class Menu_GetDiamondsWindow : MonoBehaviour
{
    SavingScript savingScript;

    void Start()
    {
        savingScript = SavingScript.instance;

        if(savingScript.completedLvls < 5)
        {
            gameObject.SetActive(false);
        }

        Debug.Log("UNLOCK: " + savingScript.unlockPrice[savingScript.completedLvls+1].ToString());
    }
}
