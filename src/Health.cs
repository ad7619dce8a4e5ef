using UnityEngine;

/// <summary>
/// A boss's health; HealthSliderController shows it.
/// </summary>
public class Health : MonoBehaviour
{
    public float health;
}
