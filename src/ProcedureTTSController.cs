/*
 * Reads the current procedure step aloud through the cloud text-to-speech manager. Changes to the
 * active node, the popup node or the TTS-active flag all lead to SayNodeText. It reads the popup
 * node while a popup is open and prefers custom speech text for the selected language over the
 * step text. It may prefix the step header, and it falls back to US English when the node does not
 * offer the selected language. Turning TTS on triggers a read one second later.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using static MultiLanguage;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Frontline.ScriptableData.Utils;
using SELVEVIK.FunctionalPatterns;

//Speaks the current node text with text-to-speech
public class ProcedureTTSController : MonoBehaviour {
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<SELVEVIK.Data.Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<SELVEVIK.Data.Node> activeProcedureNodePopup;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<Language> procedureSelectedLanguage;
    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    [SerializeField] private ScriptableVariable<bool> isTTSPlaying;
    [SerializeField] private ScriptableVariable<bool> isTTSActive;

    private void Awake() {
        InitEvents();
    }

    private void InitEvents() {
        // Popup changes pass isPopup true so that a null popup node is not rejected by the first
        // guard; GetCurrentNodeToRead then falls back to the active node.
        activeProcedureNodePopup.Connect(this, node => SayNodeText(node, true));
        activeProcedureNode.Connect(this, node => SayNodeText(node));
        isTTSActive.Connect(this, OnTTSActiveChanged);
    }

    private void SayNodeText(Node data, bool isPopup = false) {
        // Returns silently when no TTS manager exists, when a non-popup call brings a null node,
        // when no procedure settings are set, or while TTS is inactive.
        if(CloudTTSManager.Instance == null || (data == null && isPopup == false) || activeProcedureSettings.Value == null || !CanSayText)
            return;

        var curNode = GetCurrentNodeToRead();
        if(curNode == null)
            return;

        string stepDescription = GetStepDescription(curNode);

        if(NeedToSayNodeTitle(curNode)) {
            // Example: header "Open valve" and text "Turn left" are spoken as "Open valve.\nTurn
            // left".
            stepDescription = curNode.StepHeader + ".\n" + stepDescription;
        }

        CloudTTSManager.Instance.SayText(stepDescription, activeProcedureSettings.Value.AutoTTS, GetNodeLanguage(curNode));
    }

    private Language GetNodeLanguage(Node data) {
        // Falls back to US English whenever the node's language options do not contain the
        // selected language.
        if(!data.GetNodeLanguageOptions().Contains(procedureSelectedLanguage.Value)) {
            return Language.ENGLISH_US;
        }

        return procedureSelectedLanguage.Value;
    }

    private string GetStepDescription(Node data) {
        if(data.TryGetCustomTextToSpeech(procedureSelectedLanguage.Value, out string ttsText)) {
            return ttsText;
        }

        return data.StepText;
    }

    private bool NeedToSayNodeTitle(Node node) {
        // True only when the header has non-whitespace text and the settings have SayNodeTitle
        // set; a blank header empties the option, and Reduce then yields false.
        var shouldSayNodeTitle =
                    Option.Some(node)
                    .Select(n => n.StepHeader)
                    .WhereNot(string.IsNullOrWhiteSpace)
                    .Select(_ => activeProcedureSettings.Value is { SayNodeTitle: true });

        return shouldSayNodeTitle.Reduce(() => false);
    }

    private bool CanSayText {
        get => isTTSActive.Value;
    }

    private void HandleAutoTTS() {
        var settings = activeProcedureSettings.Value;
        if(settings != null && !settings.AutoTTS) {
            isTTSPlaying.Value = false;
        }
    }

    private void OnTTSActiveChanged(bool isActive) {
        if(!isActive)
            return;

        Debug.Log("TTS Active from ProcedureTTSController", this);
        // Waits one second after TTS turns on before reading; turning it off does nothing here.
        this.In(1.0f).Seconds().Call(() => SayNodeText(GetCurrentNodeToRead()));
    }

    private Node GetCurrentNodeToRead() {
        // The popup's variable keeps a node (an empty one at start) while no popup is open.
        return isProcedureNodePopupOpen.Value ? activeProcedureNodePopup.Value ?? activeProcedureNode.Value : activeProcedureNode.Value;
    }
}
