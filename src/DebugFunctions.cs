using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;

/// <summary>
/// Debug panel that shows and edits SavingScript progress and picks the ad provider.
/// </summary>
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
        bool b = false;

        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls;

        // unlockedLocks needs at least 6 entries. Any nonzero value shows as True.
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[0]);
        text_unlocked_lock_0.text = "LOCK 0: " + b;
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[1]);
        text_unlocked_lock_1.text = "LOCK 1: " + b;
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[2]);
        text_unlocked_lock_2.text = "LOCK 2: " + b;
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[3]);
        text_unlocked_lock_3.text = "LOCK 3: " + b;
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[4]);
        text_unlocked_lock_4.text = "LOCK 4: " + b;
        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[5]);
        text_unlocked_lock_5.text = "LOCK 5: " + b;
    }

    public void CompleteLvl()
    {
        // No upper bound is applied.
        SavingScript.instance.completedLvls ++;

        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls;
    }

    /// <summary>
    /// n must be a valid index into unlockedLocks. The result is written to lock n's label.
    /// </summary>
    public void UnlockLock(int n)
    {
        SavingScript.instance.unlockedLocks[n] = 1;

        bool b = false;

        b = Convert.ToBoolean(SavingScript.instance.unlockedLocks[n]);
        new[] { text_unlocked_lock_0, text_unlocked_lock_1, text_unlocked_lock_2, text_unlocked_lock_3, text_unlocked_lock_4, text_unlocked_lock_5 }[n].text = "LOCK " + n + ": " + b;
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
