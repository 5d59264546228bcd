/*
 * Pairs a slider with a text field that shows its value to two decimals, and reports changes
 * through two events. OnSliderValueChanged fires on every slider move. OnSliderSubmit fires when
 * the left mouse button is released after a move, or when a typed value is accepted. Typed text is
 * parsed, clamped to the slider's range and then written to the slider.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Viewer responsible for showing a linear float property
/// </summary>
public class PropertySliderViewer : MonoBehaviour
{
    [SerializeField] private FrontlineText propertyNameText;

    [SerializeField] private Slider propertySlider;
    [SerializeField] private FrontlineInputField propertyValueInputField;

    public event Action<float> OnSliderSubmit;
    public event Action<float> OnSliderValueChanged;

    /// <summary>
    /// Set by every slider move and cleared once the mouse-up submit has been sent.
    /// </summary>
    private bool valueChanged = false;

    private void Start()
    {
        InitializeEvents();
    }

    private void OnDestroy()
    {
        UninitializeEvents();
    }

    private void InitializeEvents()
    {
        propertySlider.onValueChanged.AddListener(OnInputSliderValueChanged);
        propertyValueInputField.onEndEdit.AddListener(OnInputFieldEndEdit);
    }

    private void UninitializeEvents()
    {
        propertySlider.onValueChanged.RemoveListener(OnInputSliderValueChanged);
    }

    /// <summary>
    /// Any left-button release in the frame counts, wherever the pointer is, once the value has
    /// changed.
    /// </summary>
    private void Update()
    {
        // On Mouse up with changed value - Submit to View Data
        if (!Input.GetMouseButtonUp(0) || !valueChanged)
        {
            return;
        }

        OnSliderSubmit?.Invoke(propertySlider.value);
        valueChanged = false;
    }
    
    #region Slider Value Changed

    void OnInputSliderValueChanged(float value)
    {
        propertyValueInputField.text = value.ToString("0.00");
        valueChanged = true;
        OnSliderValueChanged?.Invoke(propertySlider.value);
    }
    #endregion

    #region Input Field Data Handling

    /// <summary>
    /// Text that does not parse is ignored and left as typed. For example, 1.7 on a 0 to 1 slider
    /// is clamped to 1, submitted, and shown as 1.00.
    /// </summary>
    void OnInputFieldEndEdit(string text)
    {
        if (!float.TryParse(text, out float value))
        {
            return;
        }

        value = GetLegalInput(value);

        propertySlider.value = value;

        OnSliderSubmit?.Invoke(propertySlider.value);

        propertyValueInputField.text = value.ToString("0.00"); 
    }

    float GetLegalInput(float value)
    {
        return Mathf.Clamp(value, propertySlider.minValue, propertySlider.maxValue);
    }

    #endregion

    void SetPropertyName(string propertyName)
    {
        propertyNameText.text = propertyName;
    }

    /// <summary>
    /// Sets the value without notifying, so neither event fires and valueChanged stays unchanged.
    /// </summary>
    public void SetSliderValue(float value)
    {
        propertySlider.SetValueWithoutNotify(value);
        propertyValueInputField.text = value.ToString("0.00");   
    }
}
