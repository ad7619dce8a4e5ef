/*
 * Copies the health value of the Health component on the same object into sliderHealth only when
 * UpdateSlider is called; nothing here polls for changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSliderController : MonoBehaviour
{
    Health health;
    public Slider sliderHealth;

    void Awake()
    {
        health = GetComponent<Health>();
    }
    public void UpdateSlider()
    {
        sliderHealth.value = health.health;
    }
}
