/*
 * Shows or hides the XR main menu content in response to the visibility flag, the twin load and
 * exit events, and call events. An incoming call hides the content without changing
 * isMainMenuOpen, so when the call ends the menu returns to its earlier state.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using Frontline.PagesSystem;
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.UI;

public class XRMainMenuViewer : MonoBehaviour {
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> hasIncomingCall;
    [SerializeField] private ScriptableVariable<bool> isXrMainUiVisible;
    [SerializeField] private Page knowledgeBasePage;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener doneLoadingDigitalTwinSceneEvent;
    [SerializeField] private ScriptableEventListener declineCallEvent;

    private bool isMainMenuOpen;

    private void Awake() {
        InitEvents();
    }

    private void InitEvents() {
        exitDigitalTwinEvent.Connect(this, OnExitDigitalTwin);
        doneLoadingDigitalTwinSceneEvent.Connect(this, OnDigitalTwinLoaded);
        isXrMainUiVisible.Connect(this, SetMenuState);
        hasIncomingCall.Connect(this, OnIncomingCall);
        declineCallEvent.Connect(this, OnCallDeclined);
    }

    private void OnExitDigitalTwin() {
        SetMenuState(true);
    }

    private void OnDigitalTwinLoaded() {
        SetMenuState(false);
    }

    /// <summary>
    /// Only the end of the call restores the remembered state, whereas a declined call forces the
    /// menu open.
    /// </summary>
    private void OnIncomingCall(bool state) {
        if(state) {
            contentHolder.SetActive(false);
            return;
        }

        SetMenuState(isMainMenuOpen);
    }

    private void OnCallDeclined() {
        SetMenuState(true);
    }

    private void SetMenuState(bool state) {
        isMainMenuOpen = state;
        contentHolder.SetActive(state);

        if(!state) {
            return;
        }

        // Each time the menu is shown, one page is popped two frames later; hiding the menu pops
        // nothing.
        Functions.instance.CallInXFrames(() => { PagesService.GoBack(); }, 2);
    }
}
