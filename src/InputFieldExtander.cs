/*
 * Switches a TextMeshPro input field between the content type it had at start and a configured
 * show type, and gives the field focus on mouse, touch or MRTK clicks. Start caches StartType from
 * the field, so the start type is whatever the field had when it began rather than a fixed value.
 * IsShown records which of the two types the toggle last applied. The direct setters change the
 * content type without updating IsShown.
 */
using TMPro;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.EventSystems;


public class InputFieldExtander : MonoBehaviour
{
    public TMP_InputField InputFieldRef;
    public TMP_InputField.ContentType StartType;
    public TMP_InputField.ContentType ShowContentType;
    public bool IsShown;
    public GameObject CustomKeyboardLocation;

    public void SetContentPassword()
    {
        InputFieldRef.contentType = TMP_InputField.ContentType.Password;
    }

    public void SetContentStart()
    {
        InputFieldRef.contentType = StartType;
        // EnforceContentType applies the line, input and character rules that belong to the new
        // type, and ForceLabelUpdate redraws the text at once, so a masked value is masked or
        // revealed without waiting for input.
        InputFieldRef.EnforceContentType();
        InputFieldRef.ForceLabelUpdate();
    }

    public void SetContentShowContentType()
    {
        InputFieldRef.contentType = ShowContentType;
        InputFieldRef.EnforceContentType();
        InputFieldRef.ForceLabelUpdate();
    }

    public void ToggleShowInputField()
    {
        // For example, with StartType Password and ShowContentType Standard, the first toggle
        // reveals the text and the second masks it again.
        IsShown = !IsShown;

        if(IsShown)
            InputFieldRef.contentType = ShowContentType;
        else
            InputFieldRef.contentType = StartType;

        InputFieldRef.EnforceContentType();
        InputFieldRef.ForceLabelUpdate();
    }

    void Start()
    {
        // Falls back to a field on the same GameObject when none is assigned. If neither exists,
        // StartType keeps its serialized value.
        if (!InputFieldRef)
        {
            InputFieldRef = GetComponent<TMP_InputField>();
        }

        if (InputFieldRef)
        {
            StartType = InputFieldRef.contentType;
        }
    }

    void Update()
    {
    }
    /// <summary>
    /// Selecting the field gives it input focus, and the touch and MRTK click handlers below do the
    /// same.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        InputFieldRef.Select();
    }

    public void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        InputFieldRef.Select();
    }

    public void OnTouchUpdated(HandTrackingInputEventData eventData)
    {
    }

    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        InputFieldRef.Select();
    }

    public void OnFocusEnter(FocusEventData eventData)
    {
    }

    public void OnFocusExit(FocusEventData eventData)
    {
    }
}
