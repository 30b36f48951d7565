/*
 * Maps the UISlider value to a brush thickness from 0.1 at 0 up to 1.0 at 1, and passes it to
 * DrawingManager.
 */
using UnityEngine;

public class UIThicknessSlider : MonoBehaviour
{
    public float thickness;

    private UISlider _slider;
    
    public void Start()
    {
        _slider = GetComponent<UISlider>();
    }
    
    public void UpdateThickness()
    {
        thickness = _slider.value * .9f + .1f;
        DrawingManager.instance.SetThickness(thickness);
    }
}
