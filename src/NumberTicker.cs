/*
 * A numeric field stepped by increase and decrease buttons or typed in directly, holding a value
 * clamped to optional bounds. The Value setter clamps and stores the value, then raises
 * onValueChanged and rewrites the text with one decimal. It does this only when the clamped value
 * differs from the stored one. SetValueWithoutNotify clamps the same way and updates the text
 * without raising the event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NumberTicker : MonoBehaviour
{
    #region Fields

    [SerializeField]    private TMP_InputField  numberText;
    private float           value;
    [SerializeField]    private TMP_Text        unit;
    [SerializeField]    private FrontlineButton increaseButton, decreaseButton;
    
    public float    tickVal = 0.1f;

    public event Action<float> onValueChanged;

    public bool allowNegative;

    private float?              minVal;
    private float?              maxVal;
    
    #endregion
    #region Properties
    
    public float? MinVal
    {
        set
        {
            minVal = value;
            OnMinMaxChanged();
        }
    }

    public float? MaxVal
    {
        set
        {
            maxVal = value;
            OnMinMaxChanged();
        }
    }
    
    public float Value
    {
        set
        { 
            // Clamps in order: negatives become 0 unless allowed, then the minimum applies, then
            // the maximum. With min 1 and max 5, 7 becomes 5, and -2 becomes 0 and then 1.
            if(!allowNegative && value < 0)
                value = 0;

            if (minVal != null && value < minVal)
                value = (float)minVal;

            if (maxVal != null && value > maxVal)
                value = (float)maxVal;

            if (value != this.value)
            {
                this.value = value;
                OnValueChange();
            }
        }
        get => value;
    }
    
    #endregion
    
    void Awake()
    {
        InitCallbacks();
    }

    private void Start()
    {
        // An empty initial text is skipped, so it is not parsed and logged as an error.
        if(numberText.text != "")
            OnTextChanged(numberText.text);
    }
    
    private void InitCallbacks()
    {
        increaseButton.clicked += OnIncreaseBtnClicked;
        decreaseButton.clicked += OnDeccreaseBtnClicked;
        
        numberText.onEndEdit.AddListener(OnTextChanged);
    }

    private void OnIncreaseBtnClicked()
    {
        Add(tickVal);
    }
    
    private void OnDeccreaseBtnClicked()
    {
        Add(-tickVal);
    }

    private void Add(float val)
    {
        Value += val;
    }

    private void OnValueChange()
    {
        onValueChanged?.Invoke(Value);
        UpdateText();
    }

    private void UpdateText()
    {
        numberText.text = Value.ToString("0.0");
    }

    private void OnTextChanged(string value)
    {
        try
        {
            float newVal = float.Parse(value);
            Value = newVal;
            // Rewrites the text even when the value did not change, because the setter only does
            // so on a change. Typing 2 when the value is 2.0 shows 2.0 again.
            UpdateText();
        }
        catch(Exception e)
        {
            Debug.LogError(String.Format("Failed to parse {0} to float. {1}", value, e));
        }
    }

    private void OnMinMaxChanged()
    {
        // Goes through the setter, so moving a bound past the current value raises onValueChanged.
        if (minVal != null && Value < minVal)
            Value = (float)minVal;

        if (maxVal != null && Value > maxVal)
            Value = (float)maxVal;
    }

    public void SetValueWithoutNotify(float value)
    {
        if(!allowNegative && value < 0)
            value = 0;

        if (minVal != null && value < minVal)
            value = (float)minVal;

        if (maxVal != null && value > maxVal)
            value = (float)maxVal;

        if (value != this.value)
        {
            this.value = value;
            UpdateText();
        }
    }
}
