/*
 * Drives the alpha of LinMoTuSM's m0 floor material from a slider. Start sets the slider to 0.5
 * and writes that alpha, and Update writes a new alpha only when the value changes.
 * LinMoTuSM.instance must already exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSlider : MonoBehaviour
{
    [SerializeField]
    public Slider slider;

    Color col;
    private float sliderValue = 0.5f;
    void Start()
    {
        slider = GetComponent<Slider>();
        slider.value = sliderValue;
        // Every channel of Color.white is 1, so this gives white with alpha equal to the slider
        // value.
        LinMoTuSM.instance.m0.color = new Color(Color.white.a, Color.white.g, Color.white.b, slider.value);
    }

    void Update()
    {
        // The exact comparison writes the material only on frames where the slider moved.
        if (sliderValue != slider.value)
        {
            col = new Color(Color.white.a, Color.white.g, Color.white.b, slider.value);
            LinMoTuSM.instance.m0.color = col;
            sliderValue = slider.value;
        }
    }
}
