/*
 * Drives a two-state slider: SetState updates the label text, alignment and colour, tints the
 * knob, and tweens the knob over 0.7 s between its starting position and the off marker, raising
 * onChange only when asked to.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SlideSwitch : MonoBehaviour
{
    [Header("Connections")] public TextMeshProUGUI onOffText;
    public Image knob;
    public Transform knobOffPosDummy;
    public Color onColor;
    public Color offColor;
    public UnityEventBool onChange;

    [Header("Settings")] public bool isOn = true;
    public string onText = "ON";
    public string offText = "OFF";

    private Vector3 knobOrigPos;

    void Awake()
    {
        // The knob's world position is captured once here and used as the ON target; Awake then
        // applies the initial state without raising onChange.
        knobOrigPos = knob.transform.position;
        SetState(isOn, false);
    }

    public void Toggle()
    {
        SetState(!isOn);
    }

    public void SetState(bool state, bool notify = true)
    {
        isOn = state;
        onOffText.text = isOn ? onText : offText;
        onOffText.alignment = isOn ? TextAlignmentOptions.MidlineRight : TextAlignmentOptions.MidlineLeft;
        onOffText.color = isOn ? onColor : offColor;
        knob.color = isOn ? onColor : offColor;

        iTween.MoveTo(knob.gameObject, isOn ? knobOrigPos : knobOffPosDummy.transform.position, 0.7f);

        if (notify)
        {
            onChange?.Invoke(isOn);
        }
    }
}
