/*
 * Builds a panel of voice command buttons from a shared keyword dictionary, placing each one under
 * the parent for its category. A shared boolean shows or hides the panel. Opening the panel builds
 * the buttons only if none exist, while a change to the dictionary clears them and rebuilds them.
 * Every frame, each button's interactable state is refreshed from that command's own predicate,
 * and clicking a button raises the voice command event with its keyword text.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class VoiceCommandsViewer : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject CommandPrefab;
    
    public GameObject contentHolder;

    [SerializeField]
    private FrontlineButton closeButton;
    
    [SerializeField]
    private VoiceCommandCategory[] voiceCommandCategories;

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isVoiceCommandsPanelOpen;

    [SerializeField]
    private Frontline.ScriptableData.Variables.ScriptableVariable<Dictionary<string, KeyWordControl>> allVoiceCommandsKeywords;
    
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventInvoker<string> voiceCommandEvent;
    
    /// <summary>
    /// Owns the instantiated items; ClearList destroys them all.
    /// </summary>
    private List<GameObject> VoiceCommandsList = new List<GameObject>();
    
    /// <summary>
    /// Pairs each button with the predicate that Update polls. It is cleared together with the item
    /// list, so its count tells ShowVoiceCommands whether any items exist.
    /// </summary>
    private List<(FrontlineButton, Func<bool> isActive)> CommandButtons = new List<(FrontlineButton, Func<bool>)>();

    private void Awake()
    {
        isVoiceCommandsPanelOpen.OnValueChanged += TogglePanelVisibility;
        allVoiceCommandsKeywords.OnValueChanged += OnVoiceCommandsChanged;
        
        closeButton.clicked += () =>
        {
            isVoiceCommandsPanelOpen.Value = false;
        };
        
        // The direct call hides the content even if setting the value raises no change
        // notification.
        isVoiceCommandsPanelOpen.Value = false;
        TogglePanelVisibility(false); //close voice commands when main menu opens
    }

    public void OnDestroy()
    {
        isVoiceCommandsPanelOpen.OnValueChanged -= TogglePanelVisibility;
        allVoiceCommandsKeywords.OnValueChanged -= OnVoiceCommandsChanged;
    }

    private void Update()
    {
        UpdateButtonsActiveState();
    }
    
    private void UpdateButtonsActiveState()
    {
        foreach ((FrontlineButton command, Func<bool> isActive) in CommandButtons)
        {
            command.interactable = isActive();
        }
    }
    
    private void TogglePanelVisibility(bool state)
    {
        if (state)
        {
            ShowVoiceCommands();
        }
        
        contentHolder.SetActive(state);
    }
    
    private void OnVoiceCommandsChanged(Dictionary<string, KeyWordControl> keywords)
    {
        ClearList();
        ShowVoiceCommands();
    }

    public void ShowVoiceCommands()
    {
        // Once any button exists the list is not rebuilt here; a keyword change clears the list
        // first so it is rebuilt.
        if (CommandButtons.Count > 0)
        {
            return;
        }
        
        ClearList();
        
        foreach (KeyWordControl command in allVoiceCommandsKeywords.Value.Values)
        {
            CreateCommandItem(command);
        }
    }

    private void CreateCommandItem(KeyWordControl command)
    {
        Transform parentTransform = GetCategoryTransform(command.Category);
        // When no category entry matches, the parent is null and the item is instantiated without
        // a parent.
        GameObject instantiate = Instantiate(CommandPrefab, parentTransform);

        if (instantiate.TryGetComponent(out FrontlineButton button))
        {
            // The lambda captures this command, so each button sends its own keyword text.
            button.clicked += () =>
            {
                voiceCommandEvent.Invoke(command.KeywordText);
            };
        }

        button.interactable = command.isActive.Invoke();

        CommandButtons.Add((button, command.isActive));
        instantiate.SetActive(true);
        
        instantiate.GetComponentInChildren<TMPro.TMP_Text>().text = command.KeywordText;
        
        VoiceCommandsList.Add(instantiate);
    }
    
    private Transform GetCategoryTransform(CommandCategory category)
    {
        return voiceCommandCategories.FirstOrDefault(c => c.CommandCategory == category)?.Parent;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the lists are emptied at once, so a
    /// rebuild in the same call starts from zero buttons.
    /// </summary>
    private void ClearList()
    {
        foreach (GameObject commandItem in VoiceCommandsList)
        {
            Destroy(commandItem);
        }
        
        VoiceCommandsList.Clear();
        CommandButtons.Clear();
    }
}
