/*
 * A number field that can be edited by typing or by dragging across it horizontally. Dragging,
 * typing and the Value setter all go through OnValueChange. It rewrites the text with two decimals
 * and raises onValueChanged unless SetValueWithoutNotify has suppressed it. Pointer up and a
 * finished text edit raise onValueChangeEnd. While Interactable is false, pointer input is
 * ignored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NumberSlider : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [SerializeField]    private TMP_InputField  text;
    [SerializeField]    private float           value;
    [SerializeField]    private float           dragSensitivity = 1;
    
    public event Action<float> onValueChanged, onValueChangeEnd;
    public event Action onDragStart, onDragEnd;

    private bool                notifyOnValueChange = true;
    private bool                interactable = true;
    private CursorChangerUI     cursorChanger;
    
    public float Value
    {
        get { return value; }
        set
        {
            this.value = value;
            OnValueChange();
        }
    }

    public bool Interactable
    {
        get { return interactable; }
        set
        {
            // The cursor changer is optional, and without one only the flag changes.
            interactable = value;
            if (cursorChanger != null)
                cursorChanger.enabled = interactable;
        }
    }
    
    private CanvasGroup         textCanvasGroup;
    
    private void Awake()
    {
        TryGetComponent(out cursorChanger);
        text.onEndEdit.AddListener(OnInputChanged);
        UpdateText();
        
        text.TryGetComponent(out textCanvasGroup);
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // Turns off raycasts on child images, texts and the input caret so they do not catch the
        // pointer events this component handles.
        foreach (var image in GetComponentsInChildren<FrontlineImage>())
        {
            image.raycastTarget = false;
        }
            
        foreach (var frontlineText in GetComponentsInChildren<FrontlineText>())
        {
            frontlineText.raycastTarget = false;
        }

        foreach (var selectionCaret in GetComponentsInChildren<TMPro.TMP_SelectionCaret>())
        {
            selectionCaret.raycastTarget = false;
        }
    }

    private Vector2 mouseDownPos;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (interactable == false)
            return;
        
        mouseDownPos = Input.mousePosition;
    }

    public void SetValueWithoutNotify(float value)
    {
        // The flag is restored right after, so only this one assignment skips onValueChanged while
        // the text still updates.
        notifyOnValueChange = false;
        Value = value;
        notifyOnValueChange = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (interactable == false)
            return;
        
        onValueChangeEnd?.Invoke(this.value);
    }

    private void OnInputChanged(string newText)
    {
        try
        {
            // float.Parse uses the current culture. If parsing fails, the value stays as it was,
            // no event is raised and only an error is logged.
            float newVal = float.Parse(newText);
            Value = newVal;
            onValueChangeEnd?.Invoke(this.value);
        }
        catch(Exception e)
        {
            Debug.LogError("Failed to parse " + newText);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!interactable)
            return;

        // Each pixel of horizontal movement adds dragSensitivity, so 10 px at sensitivity 2 adds
        // 20.
        Value += eventData.delta.x * dragSensitivity;
        UpdateText();
    }

    public void SetDragSensitivityByExpectedValue(float expectedValue)
    {
        // Sets the sensitivity so that a 500-pixel drag covers the expected value; for example,
        // 1000 gives 2 per pixel.
        dragSensitivity = expectedValue / 500;
    }

    private void OnValueChange()
    {
        UpdateText();
        if(notifyOnValueChange)
            onValueChanged?.Invoke(value);
    }

    private void UpdateText()
    {
        // Formats with two decimals, so 3.14159 shows as 3.14.
        text.text = Value.ToString("0.00");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Interactable)
            onDragStart?.Invoke();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Interactable)
            onDragEnd?.Invoke();
    }

    public void SetEditable(bool canEdit)
    {
        text.readOnly = !canEdit;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable)
            return;
        
        text.Select();
    }
}
