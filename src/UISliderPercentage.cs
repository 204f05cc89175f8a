/*
 * Shows the sibling Slider's position as a whole-number percentage and keeps it updated through
 * onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISliderPercentage : MonoBehaviour
{
    public Text textPercentage;

    private Slider slider;

    //Awake
    void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(RefreshPercentage);
        RefreshPercentage(slider.value);
    }

    //Refresh Percentage
    private void RefreshPercentage(float value)
    {
        // Uses normalizedValue, so a slider from 5 to 15 set at 10 shows 50.
        textPercentage.text = Mathf.RoundToInt(slider.normalizedValue * 100).ToString();
    }
}
