/*
 * A toggle button that flips its Toggle on mixed-reality touch or pointer clicks. It can keep its
 * state in step with a bool field on another script or with a GameObject's active state. Each flip
 * raises OnToggleChangeEvent with the new state and OnPressed with the button's Id.
 */
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Input;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIToggle : UIButton
{
    public Toggle ToggleRef;
    public int ToggleGroupId;
    public MonoBehaviour SyncToScript;
    public string VarName;
    float lastSync = 0;
    float SyncEvery = 1;

    public UnityEventBool OnToggleChangeEvent;
    public GameObject SyncToGameobjectActiveState;

    public void LateUpdate()
    {
        if (SyncToScript)
        {
            // Polls at most once per SyncEvery seconds; the named public field must hold a bool.
            if (Time.time - lastSync > SyncEvery)
            {
                lastSync = Time.time;
                FieldInfo fi = SyncToScript.GetType().GetField(VarName);
                if (fi == null) return;
                bool val = (bool)fi.GetValue(SyncToScript);
                foreach (PropertyInfo p in SyncToScript.GetType().GetTypeInfo().DeclaredProperties)
                {

                }
                // Only a real change updates the toggle and raises OnToggleChangeEvent.
                if (ToggleRef.isOn != val)
                {
                    ToggleRef.isOn = val;
                    OnToggleChange();
                }
            }
        }
        else if (SyncToGameobjectActiveState && ToggleRef.isOn != SyncToGameobjectActiveState.activeSelf)
        {
            // GameObject sync sets the state without raising OnToggleChangeEvent.
            ToggleRef.isOn = SyncToGameobjectActiveState.activeSelf;
        }
    }

    private void OnToggleChange()
    {
        OnToggleChangeEvent.Invoke(ToggleRef.isOn);
    }

    public override void OnClick()
    {
        base.OnClick();
        OnToggleChange();
    }

    /// <summary>
    /// Left empty, so this class does nothing on a standard pointer click.
    /// </summary>
    public override void OnPointerClick(PointerEventData p)
    {
    }

    public override void OnTouchCompleted(HandTrackingInputEventData eventData)
    {
        if (GlobalAudioPlayer.Instance != null)
        {
            GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject, false);
        }

        OnPointerUpEvent?.Invoke();

        if (CheckLastClick())
        {
            return;
        }

        // A toggle that is on, in a group that forbids switching off, ignores the press, which
        // keeps one option selected.
        if (ToggleRef.isOn && ToggleRef.group && !ToggleRef.group.allowSwitchOff)
        {
            return;
        }

        OnXRClick();
    }

    public override void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
        if (CheckLastClick())
        {
            return;
        }

        if (ToggleRef.isOn && ToggleRef.group && !ToggleRef.group.allowSwitchOff)
        {
            return;
        }

        OnXRClick();
    }

    private void OnXRClick()
    {
        ToggleRef.isOn = !ToggleRef.isOn;

        OnToggleChangeEvent?.Invoke(ToggleRef.isOn);
        OnPressed.Invoke(Id);
    }

    public void SimulatePress()
    {
        // Sends a submit event through the current EventSystem to this object.
        ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
    }
}
