/*
 * Wraps a UI Slider as the lamp's charge bar: SetMaxLamp refills it, and SetSlider adds a signed
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScript : MonoBehaviour
{
    public Slider slider;

    public void SetMaxLamp(int lamp){
        slider.maxValue = lamp;
        slider.value = lamp;
    }

    public void SetSlider(float lamp){
        slider.value += lamp;
        Debug.Log(slider.value);
    }
}
