/*
 * Renders the meeting schedule form and keeps in sync one ScheduleCreationFormData object, the one
 * handed in by Draw. Listeners set up in Start write the topic, the toggles and the duration back
 * into that object, so the instance sent with OnCreate carries the user's edits. Date, time and
 * copy-link actions are only raised as events carrying the current values. The duration dropdowns
 * are built so that an option's index maps directly to a value (hours = index, minutes = index ×
 * 15). A second panel for choosing a digital twin swaps places with the main panel, and Update
 * gates the create button every frame on the caller's CreationCondition.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

/// <summary>
/// Shared by the form and the scheduled meeting items. When set through the form's dropdowns, hours
/// is 0 to 12 and minutes is a multiple of 15.
/// </summary>
public class ScheduleCreationFormData
{
    public AppIcons.Type FormIcon;
    public string FormTitle;
    public string MeetingTopic;
    public DateTime StartTime;
    public int hours;
    public int minutes;
    public bool requiredPassword;
    public bool requiredHostAddmission;
    public string ProjectIdentifier;
    public string ItemIdentifier;
    public string MeetingLink;
    public string MeetingID;
    public string MeetingPassword;
    public DigitalTwinsSelectionData DigitalTwins;
    /// <summary>
    /// Checked every frame in Update; when it is null, the create button is always enabled.
    /// </summary>
    public Func<ScheduleCreationFormData, bool> CreationCondition;
    /// <summary>
    /// Switches the create button's label between "Save" and "Create".
    /// </summary>
    public bool isEditing;
}

public class ScheduleCreationFormEvents
{
    public Action OnButtonRegularPrefabClick;
    public Action OnButtonCancelPrefabClick;
    public Action OnCancel;
    public Action<ScheduleCreationFormData> OnCreate;
    public Action<DateTime> OnStartDayButtonClicked;
    public Action<DateTime> OnStartHourButtonClicked;
    public Action<int, int> OnMeetingDurationSet;
    public Action<string> OnCopyLink;
}

public class ScheduleCreationFormViewer : Viewer<ScheduleCreationFormData, ScheduleCreationFormEvents>
{
    [SerializeField] private FrontlineButton CreateButton;
    [SerializeField] private FrontlineButton CancelButton;
    [SerializeField] private FrontlineIcon formIcon;
    [SerializeField] private FrontlineText formTitle;
    [SerializeField] private FrontlineInputField meetingTopicInputField;
    [SerializeField] private FrontlineButton StartDayButton;
    [SerializeField] private FrontlineButton StartTimeButton;
    [SerializeField] private FrontlineDropdown HoursDroupdown;
    [SerializeField] private FrontlineDropdown MinuetsDropdown;
    [SerializeField] private FrontlineButton requiredPasswordToggle;
    [SerializeField] private FrontlineButton requiredHostAdmissionToggle;
    [SerializeField] private FrontlineText meetingLink;
    [SerializeField] private FrontlineText meetingID;
    [SerializeField] private FrontlineText meetingPassword;
    [SerializeField] private FrontlineButton copyMeetingLinkButton;
    [SerializeField] private FrontlineButton createButton;
    [SerializeField] private FrontlineButton cancelButton;

    [SerializeField] private DigitalTwinsSelectionViewer digitalTwinsSelectionViewer;
    [SerializeField] private FrontlineButton selectDigitalTwinButton;
    [SerializeField] private GameObject mainPanel;
    [SerializeField] private GameObject digitalTwinSelectionPanel;
    [SerializeField] private FrontlineButton digitalTwinPanelBackButton;

    /// <summary>
    /// Parent of the select-twin button; showing or hiding it toggles the whole selector row. Set
    /// in Start, and again in Draw if Draw runs first.
    /// </summary>
    private GameObject selectDigitalTwinButtonHolder;

    private ScheduleCreationFormData scheduleData;
    private Func<ScheduleCreationFormData, bool> creationCondition;

    private void Start()
    {
        InitInternalEvents();
        InitDropDowns();
        
        selectDigitalTwinButtonHolder = selectDigitalTwinButton.transform.parent.gameObject;
        selectDigitalTwinButton.clicked += () =>
        {
            digitalTwinSelectionPanel.SetActive(true);
            mainPanel.SetActive(false);
        };
        // A chosen twin updates the button label and both identifiers on the data from the last
        // Draw, then closes the selection panel and returns to the main panel.
        digitalTwinsSelectionViewer.GetEvents().OnDigitalTwinChosen += procedure =>
        {
            selectDigitalTwinButton.textRef.text = procedure.ProcedureName;
            scheduleData.ItemIdentifier = procedure.ProcedureIdentifier;
            scheduleData.ProjectIdentifier = procedure.ProjectRef;
            digitalTwinSelectionPanel.gameObject.SetActive(false);
            mainPanel.SetActive(true);
        };
        digitalTwinPanelBackButton.clicked += () =>
        {
            digitalTwinSelectionPanel.SetActive(false);
            mainPanel.SetActive(true);
        };
    }

    private void InitDropDowns()
    {
        var options = new List<TMP_Dropdown.OptionData>();
        // Thirteen options, 0 to 12 hours, so an option's index equals its hour count.
        for (int hour = 0; hour <= 12; hour++)
        {
            options.Add(new TMP_Dropdown.OptionData($"{hour} hours"));
        }

        HoursDroupdown.options = options;

        var data = new List<TMP_Dropdown.OptionData>();
        // Four options: 0, 15, 30 and 45. The under-10 branch only pads 0 to "00 minutes".
        for (int minutes = 0; minutes < 60; minutes += 15)
        {
            var option = minutes < 10 ? $"0{minutes} minutes" : $"{minutes} minutes";
            data.Add(new TMP_Dropdown.OptionData(option));
        }

        MinuetsDropdown.options = data;
    }

    public override void Draw(ScheduleCreationFormData data)
    {
        // Options are rebuilt before the values are set, so the indices below always match the
        // lists built in InitDropDowns.
        InitDropDowns();
        creationCondition = data.CreationCondition;
        // A reference, not a copy: the form's listeners edit this same object.
        scheduleData = data;

        formIcon.Icon = data.FormIcon;
        formIcon.ApplyStyle();
        formTitle.text = data.FormTitle;
        meetingTopicInputField.text = data.MeetingTopic;
        StartDayButton.textRef.text = data.StartTime.ToString("MMMM dd, yyyy");
        StartTimeButton.textRef.text = data.StartTime.ToString("HH:mm");
        // hours is used directly as the option index, so it must be 0 to 12.
        HoursDroupdown.value = data.hours;
        // Minutes become an index by integer division: 30 gives index 2, while 20 would give index
        // 1 and show 15 minutes.
        MinuetsDropdown.value = data.minutes / 15;
        // Set without notify so that a redraw does not fire the toggles' onValueChanged listeners.
        requiredPasswordToggle.SetIsOnWithoutNotify(data.requiredPassword);
        requiredHostAdmissionToggle.SetIsOnWithoutNotify(data.requiredHostAddmission);
        meetingLink.text = "Meeting Link: " + data.MeetingLink;
        meetingID.text = "Meeting ID: " + data.MeetingID;
        CreateButton.textRef.text = data.isEditing ? "Save" : "Create";

        if (!string.IsNullOrEmpty(data.MeetingPassword))
        {
            meetingPassword.text = "Meeting Password: " + data.MeetingPassword;
            meetingPassword.gameObject.SetActive(true);
        }
        else
        {
            // Hidden when there is no password; a later Draw that has a password shows it again.
            meetingPassword.gameObject.SetActive(false);
        }

        if (selectDigitalTwinButtonHolder == null)
        {
            selectDigitalTwinButtonHolder = selectDigitalTwinButton.transform.parent.gameObject;
        }

        // The selector row is hidden only when there is neither a list to choose from nor an
        // already chosen item; in that case the selection panel is closed and the main panel
        // shown.
        if (data.DigitalTwins == null && string.IsNullOrEmpty(data.ItemIdentifier))
        {
            digitalTwinSelectionPanel.SetActive(false);
            selectDigitalTwinButtonHolder.SetActive(false);
            mainPanel.SetActive(true);
        }
        else
        {
            selectDigitalTwinButtonHolder.SetActive(true);
            digitalTwinsSelectionViewer.Draw(data.DigitalTwins);

            // For an existing item, the label is filled in asynchronously from the procedure's
            // name. A failed lookup is only logged, and the label keeps its previous text.
            if (!string.IsNullOrEmpty(data.ItemIdentifier))
            {
                UserNetworkManager.GetProcedureById(data.ItemIdentifier, ApplicationConfig.ActiveDomain)
                    .Then(item =>
                        selectDigitalTwinButton.textRef.text =
                            item.ProcedureName)
                    .Fail(Debug.LogError);
            }
        }
        
        // Hidden at the end of every Draw, even though its on state was still set above.
        requiredPasswordToggle.gameObject.SetActive(false);
    }

    protected override void InitEvents()
    {
        // CreateButton and CancelButton raise their own events without data; createButton and
        // cancelButton below send OnCreate with the form data and OnCancel.
        CreateButton.clicked += () => { events.OnButtonRegularPrefabClick?.Invoke(); };

        CancelButton.clicked += () => { events.OnButtonCancelPrefabClick?.Invoke(); };

        cancelButton.clicked += () => { events.OnCancel?.Invoke(); };

        createButton.clicked += () => { events.OnCreate?.Invoke(scheduleData); };

        StartDayButton.clicked += () => { events.OnStartDayButtonClicked?.Invoke(scheduleData.StartTime); };

        StartTimeButton.clicked += () => { events.OnStartHourButtonClicked?.Invoke(scheduleData.StartTime); };

        // A second listener on each dropdown reports the full duration, taking the other part from
        // scheduleData. The minutes listener converts the index back to minutes, e.g. index 3
        // reports 45.
        HoursDroupdown.onValueChanged.AddListener(
            value => { events.OnMeetingDurationSet?.Invoke(value, scheduleData.minutes); });

        MinuetsDropdown.onValueChanged.AddListener(
            value => { events.OnMeetingDurationSet?.Invoke(scheduleData.hours, value * 15); });

        copyMeetingLinkButton.clicked += () => { events.OnCopyLink?.Invoke(scheduleData.MeetingLink); };
    }

    private void Update()
    {
        // Re-evaluated every frame so the button follows edits without any explicit notification;
        // only createButton is gated, not CreateButton.
        createButton.interactable = creationCondition == null || creationCondition.Invoke(scheduleData);
    }

    private void InitInternalEvents()
    {
        meetingTopicInputField.onValueChanged += (string value) =>
        {
            // Guards against input events that arrive before the first Draw has set scheduleData.
            if (scheduleData != null)
            {
                scheduleData.MeetingTopic = value;
            }
        };

        requiredPasswordToggle.onValueChanged += (bool value) =>
        {
            if (scheduleData != null)
            {
                scheduleData.requiredPassword = value;
            }
        };

        requiredHostAdmissionToggle.onValueChanged += (bool value) =>
        {
            if (scheduleData != null)
            {
                scheduleData.requiredHostAddmission = value;
            }
        };

        HoursDroupdown.onValueChanged.AddListener(i => scheduleData.hours = i);
        // Stored as minutes, not as the option index: index 2 stores 30.
        MinuetsDropdown.onValueChanged.AddListener(i => scheduleData.minutes = 15 * i);
    }
}
