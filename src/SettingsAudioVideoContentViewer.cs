/*
 * Runs the audio and video device page of the settings panel. Awake hides the device sections on
 * mobile and numbers the virtual background buttons. Start hooks up the dropdowns and shared
 * variables, then fills the camera list from the shared feed items and the microphone list from
 * CustomMicrophone. A microphone choice goes to PlayerPrefs and to Recorder, a speaker choice goes
 * only to PlayerPrefs, and a camera choice is published through selectedCameraDevice.
 * allCameraDevices keeps the same order as the camera dropdown options, which is what lets a
 * dropdown position be turned back into a FeedItem.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using System;
using System.Collections.Generic;
using System.Linq;
using FrostweepGames.VoicePro;
using SELVEVIK.FunctionalPatterns;
using TMPro;
using UnityEngine;

public class SettingsAudioVideoContentViewer : SettingsCategory
{
    [Header("Devices")]
    [SerializeField] private GameObject microphoneSettingsHolder;
    [SerializeField] private GameObject cameraSettingsHolder;
    [SerializeField] private FrontlineDropdown microphoneDropdown;
    [SerializeField] private FrontlineDropdown speakerDropdown;
    [SerializeField] private FrontlineDropdown cameraDropdown;
    [SerializeField] private GameObject virtualBackgroundPanel;
    [SerializeField] private GameObject virtualBackgroundsParent;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isVirtualBackgroundFeatureEnabled;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<List<FeedItem>> allFeedItems;
    [SerializeField] private ScriptableVariable<FeedItem> selectedCameraDevice;

    /// <summary>
    /// Camera-type feed items, kept in the same order as the cameraDropdown options; rebuilt on
    /// every allFeedItems change.
    /// </summary>
    private List<FeedItem> allCameraDevices = new List<FeedItem>();
    
    protected override void Awake()
    {
        base.Awake();
        
        SetMobileView();
        SetVirtualBackgroundsIndex();
    }

    protected override void Start()
    {
        base.Start();
        
        InitEvents();
        // The argument is ignored because InitCameraDropdownList always reads allFeedItems.Value,
        // so the same method can also serve as the OnValueChanged handler.
        InitCameraDropdownList(allFeedItems.Value);
        InitMicrophoneDropdownList();
    }

    /// <summary>
    /// Removes the handlers from the scriptable variables, which are shared with other objects and
    /// would otherwise keep calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        isVirtualBackgroundFeatureEnabled.OnValueChanged -= ToggleVirtualBackground;
        allFeedItems.OnValueChanged -= InitCameraDropdownList;
        isRemoteSupportOpen.OnValueChanged -= TogglePanel;
    }

    private void InitEvents()
    {
        microphoneDropdown.onValueChanged.AddListener(SetMicrophoneOption);
        speakerDropdown.onValueChanged.AddListener(SetSpeakerOption);
        cameraDropdown.onValueChanged.AddListener(OnCameraSelected);

        isVirtualBackgroundFeatureEnabled.OnValueChanged += ToggleVirtualBackground;
        allFeedItems.OnValueChanged += InitCameraDropdownList;
        isRemoteSupportOpen.OnValueChanged += TogglePanel;
    }

    /// <summary>
    /// Numbers each SettingsVideoBackgroundViewer 0, 1, 2, … in the order GetComponentsInChildren
    /// returns them (hierarchy order, active ones only), so reordering the children changes which
    /// index each button gets.
    /// </summary>
    private void SetVirtualBackgroundsIndex()
    {
        int index = 0;
        foreach (SettingsVideoBackgroundViewer virtualBackgroundButton in virtualBackgroundsParent.GetComponentsInChildren<SettingsVideoBackgroundViewer>())
        {
            virtualBackgroundButton.SetIndex(index++);
        }
    }

    private void SetMicrophoneOption(int index)
    {
        // -1 means no option is selected, so nothing is saved.
        if (index == -1)
        {
            return;
        }

        PlayerPrefs.SetString("Microphone", microphoneDropdown.options[index].text);

        // The options were built from CustomMicrophone.devices in the same order, so dropdown
        // position 2 picks devices[2]. "Microphone" is written even with no connected device,
        // while "LastUsedMic" is written only when the device is actually applied.
        if (index >= 0 && CustomMicrophone.HasConnectedMicrophoneDevices())
        {
            Recorder.Instance.SetMicrophone(CustomMicrophone.devices[index]);
            PlayerPrefs.SetString("LastUsedMic", microphoneDropdown.options[index].text);
            Debug.Log("LastUsedMic: " + microphoneDropdown.options[index].text);
        }
    }

    private void SetSpeakerOption(int val)
    {
        if (val == -1)
        {
            return;
        }

        // Only the name is stored; no output device is switched here.
        PlayerPrefs.SetString("Speaker", speakerDropdown.options[val].text);
    }

    private void SetCameraOption(int val)
    {
        if (val == -1)
        {
            return;
        }
        
        PlayerPrefs.SetString("Camera", cameraDropdown.options[val].text);
    }

    private void ToggleVirtualBackground(bool val)
    {
        virtualBackgroundPanel.SetActive(val);
    }
    
    private void InitCameraDropdownList(object obj)
    {
        // Keeps only Camera feed items. For example, a feed of a screen share and two cameras
        // gives allCameraDevices with the two cameras and two dropdown options holding their
        // names.
        allCameraDevices = allFeedItems.Value.Where(item => item.FeedType == FeedType.Camera).ToList();

        // With no cameras, the dropdown keeps whatever options it had before.
        if (allCameraDevices.Count == 0)
        {
            return;
        }
        var devices = allCameraDevices.Select(item => new TMP_Dropdown.OptionData(item.Name)).ToList();
        cameraDropdown.options = devices;

        // IndexOf uses FeedItem equality. If the selected camera is not in the new list, the
        // dropdown value is left where it was.
        int index = allCameraDevices.IndexOf(selectedCameraDevice.Value);

        if (index != -1)
        {
            cameraDropdown.value = index;
        }
    }

    private void InitMicrophoneDropdownList()
    {
        if (!CustomMicrophone.HasConnectedMicrophoneDevices())
        {
            return;
        }
        var devices = new List<TMP_Dropdown.OptionData>();
        foreach (var d in CustomMicrophone.devices)
        {
            devices.Add(new TMP_Dropdown.OptionData(d));
        }

        microphoneDropdown.options = devices;
        // Recorder.DeviceId is used directly as the option position, matching the index
        // SetMicrophoneOption passes into CustomMicrophone.devices. The list is built once in
        // Start and is not rebuilt when devices change.
        microphoneDropdown.value = Recorder.DeviceId;
    }

    /// <summary>
    /// Turns the dropdown position into the camera at the same position in allCameraDevices and
    /// hands it to SelectFeedItem.
    /// </summary>
    private void OnCameraSelected(int index)
    {
        allCameraDevices.LookUp(index).Do(SelectFeedItem);
    }

    private void SelectFeedItem(FeedItem item)
    {
        selectedCameraDevice.Value = item;
    }

    /// <summary>
    /// On mobile only the speaker choice stays visible; the virtual background, camera and
    /// microphone sections are hidden.
    /// </summary>
    private void SetMobileView()
    {
        if (!ApplicationConfig.IsMobile())
        {
            return;
        }

        virtualBackgroundPanel.SetActive(false);
        cameraSettingsHolder.SetActive(false);
        microphoneSettingsHolder.SetActive(false);
    }
}
