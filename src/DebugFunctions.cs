/*
 * Debug panel that shows the saved completed-level count and six lock flags as text. It offers
 * buttons to bump the level count, unlock a lock by index and switch the ad provider through
 * ADSController. Start fills all labels once; after that, each action rewrites only the label it
 * changed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;

public class DebugFunctions : MonoBehaviour
{
    public TextMeshProUGUI text_completed_lvls;
    public TextMeshProUGUI text_unlocked_lock_0;
    public TextMeshProUGUI text_unlocked_lock_1;
    public TextMeshProUGUI text_unlocked_lock_2;
    public TextMeshProUGUI text_unlocked_lock_3;
    public TextMeshProUGUI text_unlocked_lock_4;
    public TextMeshProUGUI text_unlocked_lock_5;

    private void Start()
    {
        bool unlocked = false;

        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls;

        // Convert.ToBoolean treats any nonzero number as true, so a stored 1 reads as True.
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[0]);
        text_unlocked_lock_0.text = "LOCK 0: " + unlocked;
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[1]);
        text_unlocked_lock_1.text = "LOCK 1: " + unlocked;
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[2]);
        text_unlocked_lock_2.text = "LOCK 2: " + unlocked;
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[3]);
        text_unlocked_lock_3.text = "LOCK 3: " + unlocked;
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[4]);
        text_unlocked_lock_4.text = "LOCK 4: " + unlocked;
        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[5]);
        text_unlocked_lock_5.text = "LOCK 5: " + unlocked;
    }

    public void CompleteLvl()
    {
        // Only the in-memory value changes here; nothing in this method writes it to storage.
        SavingScript.instance.completedLvls ++;

        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls;
    }

    /// <summary>
    /// n must be a valid index into unlockedLocks. The result is written to lock n's label.
    /// </summary>
    public void UnlockLock(int n)
    {
        SavingScript.instance.unlockedLocks[n] = 1;

        bool unlocked = false;

        unlocked = Convert.ToBoolean(SavingScript.instance.unlockedLocks[n]);
        // Picks the matching label from a six-entry array, so any n above 5 throws after the flag
        // has already been set.
        new[] { text_unlocked_lock_0, text_unlocked_lock_1, text_unlocked_lock_2, text_unlocked_lock_3, text_unlocked_lock_4, text_unlocked_lock_5 }[n].text = "LOCK " + n + ": " + unlocked;
    }

    public void SetAdmobActive()
    {
        ADSController.Instance.SetManuallyAdmobActive();
    }

    public void SetUnityADSActive()
    {
        ADSController.Instance.SetManuallyUnityADSActive();
    }
}
