/*
 * Shows a popup where the user enters a nine-character ID and places a call to it. The call button
 * is enabled only while the text is exactly nine characters long. Pressing the button or
 * submitting the field raises callDeviceEventObsolete with the text, hides the popup and remembers
 * the ID. The popup is opened through openCallDevicePopupEvent, and each time it is shown the
 * remembered ID is put back into the field and the field is focused.
 */
using System;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Extensions = MaterialUI.Extensions;

public class CallDevicePopupViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject             panelHolder;
    [SerializeField] private GameObject             closerPanelHolder;
    [SerializeField] private FrontlineButton        closePopupButton;
    [SerializeField] private FrontlineButton        callButton;
    [SerializeField] private FrontlineInputField    deviceIdInputField;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool>                   isRemoteSupportCallPanelOpen;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<string>             callDeviceEvent;
    [SerializeField] private ScriptableEventListener                    openCallDevicePopupEvent;
    [SerializeField] private ScriptableEventInvoker<string>             callDeviceEventObsolete;

    private Coroutine callCoroutine;
    
    /// <summary>
    /// Empty until the first call, so the first opening shows an empty field.
    /// </summary>
    private string lastCalledDeviceId = string.Empty;
    
    private void Awake()
    {
        callButton.clicked += OnCallButtonClicked;
        closePopupButton.clicked += () => { TogglePanelVisibility(false); };
 
        deviceIdInputField.onValueChanged += OnDeviceIdChanged;
        deviceIdInputField.onSubmit.AddListener(OnDeviceIDSubmitted);
        
        // Runs the length check once with empty text so the call button starts disabled before the
        // user types.
        OnDeviceIdChanged(string.Empty);
        openCallDevicePopupEvent.Connect(this, OpenPanel);
        // Starts hidden; TogglePanelVisibility(false) does not touch the field text, so nothing is
        // restored here.
        TogglePanelVisibility(false);
        SetMobileView();
    }

    private void OnDeviceIdChanged(string newValue)
    {
        // Only length is checked. At nine characters the caret is hidden and the button enabled:
        // "12345678" leaves it disabled, while "123456789" enables it.
        deviceIdInputField.caretWidth = newValue.Length == 9 ? 0 : 1;
        callButton.interactable = newValue.Length == 9;
        callButton.disabledStyle.Tooltip = "Meeting ID must be 9 digits.";
    }

    private void OnDeviceIDSubmitted(string newValue)
    {
        // Uses the same rule as the button, so submitting a shorter or longer ID does nothing.
        if (newValue.Length != 9)
            return;
        
        OnCallButtonClicked();
    }

    private void OnCallButtonClicked()
    {
        HandleCallDeviceObsolete();
    }

    private void HandleCallDeviceObsolete()
    {
        callDeviceEventObsolete.Invoke(deviceIdInputField.text);
        TogglePanelVisibility(false);
        // Stored after hiding, which never rewrites the field, so this is still the text that was
        // sent.
        lastCalledDeviceId = deviceIdInputField.text;
    }

    private void HandleCallDeviceNew()
    {
        void CallOnce()
        {
            lastCalledDeviceId = deviceIdInputField.text;
            
            callDeviceEvent.Invoke(lastCalledDeviceId);
            
            Singleton<RemoteConnectionManager>.Instance.OnCallStarted.RemoveListener(CallOnce);
        }

        if (deviceIdInputField.text.Length != 9)
        {
            ToastManager.Show("Meeting ID must be 9 digits.", null);
            return;
        }
        
        Singleton<RemoteConnectionManager>.Instance.OnCallStarted.AddListener(CallOnce);
        Singleton<RemoteConnectionManager>.Instance.CreateMeeting(true);
        
        
        isRemoteSupportCallPanelOpen.Value = true;
        TogglePanelVisibility(false);
    }

    private void OpenPanel()
    {
        TogglePanelVisibility(true);
    }

    private void TogglePanelVisibility(bool state)
    {
        // Refills the field before the panel becomes active, and focus is given only after
        // activation so Select acts on a visible field.
        RestoreLastCalledDeviceID(state);

        closerPanelHolder.SetActive(state);
        panelHolder.SetActive(state);

        if (state)
        {
            deviceIdInputField.Select();
        }
    }

    private void RestoreLastCalledDeviceID(bool state)
    {
        // Runs only on show. An empty remembered ID leaves the field empty; otherwise the last
        // sent ID reappears.
        if (state)
            deviceIdInputField.text = !lastCalledDeviceId.IsNullOrEmpty() ? lastCalledDeviceId : string.Empty;
    }

    private void SetMobileView()
    {
        // Only small mobile screens get the ExpandRectTransform call and a panel radius of None.
        if (!ApplicationConfig.IsSmallMobile()) return;
        
        Functions.ExpandRectTransform(GetComponent<RectTransform>(), false);
        panelHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
    }
}
