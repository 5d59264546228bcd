/*
 * A panel for creating or editing a scheduled support room. Time zone options are parsed from a
 * JSON text. The date and time pickers write into ActiveRoom in local time, and Update enables the
 * action button only while Validate passes. CreateNewMeeting or LoadMeetingData prepares
 * ActiveRoom and opens the panel. CreateMeeting converts the times to UTC, stamps metadata, sends
 * the room through the schedule list's create or update function and refreshes the list.
 */
using EasyEditor;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.UI;
using SELVEVIK.Tools;
using MaterialUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;


public class SupportRoomSchedualeSetup : Panel
{
    /// <summary>
    /// TimeZoneOptions mirrors one JSON entry; TimeZoneOption is the trimmed form the list shows
    /// and SetData receives.
    /// </summary>
    [Serializable]
    public class TimeZoneOptions
    {
        public string value;
        public string abbr;
        public float offset;
        public string text;
        public List<string> utc;
    }

    [Serializable]
    public class TimeZoneOption
    {
        public string name;
        public string text;
        public string value;
        public string abbr;
        public float offset;
    }

    public SupportRoomScheduleList scheduleList;

    public TMP_InputField MeetingName;
    public TMP_Text Date;
    public TMP_Text StartTime;
    public TMP_Text EndTime;
    public TMP_Text TimeZone;
    public TMP_InputField PasswordInputField;
    private Color themeColor = MaterialColor.teal500;

    [TextArea(maxLines: 10, minLines: 0)]
    public string TimeZonesJson;

    [HideInInspector]
    public List<TimeZoneOption> TimeZoneOptionsRef;
    /// <summary>
    /// The last list passed to SetData; selection indexes refer to it, and it is null until SetData
    /// first runs.
    /// </summary>
    List<TimeZoneOption> FilteredTimeZones;

    public float TimeZoneDiff;
    public Button UpdateBtn;
    /// <summary>
    /// Both flags gate Validate. The pickers or LoadMeetingData set them, and Reset clears them.
    /// </summary>
    public bool WasStartDateSet = false;
    public bool WasEndDateSet = false;

    public SupportRoomData ActiveRoom;

    public TextMeshProUGUI ButtnActionName;
    /// <summary>
    /// Chooses create or update in CreateMeeting, and whether ClosePanel turns the times back to
    /// UTC.
    /// </summary>
    public bool IsNew = true;
    public SelectProcedurePrefab selectProcedure;
    public TextMeshProUGUI ProcedureNameText;
    private string defaultProcedureNameText;
    public GameObject procedureChooseField;
    public GameObject procedureRemoveButton;
    [SerializeField]
    GameObject dateReqIndicator;
    [SerializeField]
    GameObject fromReqIndicator;
    [SerializeField]
    GameObject toReqIndicator;
    [SerializeField]
    GameObject procedureReqIndicator;
    [SerializeField]
    GameObject nameReqIndicator;

    [Inspector]
    public void SetTimeZonesList()
    {
        // Rebuilds the list from scratch. Entries with an empty utc list are skipped, name is a
        // copy of text, and abbr is not carried over.
        TimeZoneOptionsRef.Clear();
        List<TimeZoneOptions> dates = JsonConvert.DeserializeObject<List<TimeZoneOptions>>(TimeZonesJson);
        foreach (var date in dates)
        {
            if (date.utc.Count == 0)
                continue;

            var tz = new TimeZoneOption();
            tz.text = date.text;
            tz.offset = date.offset;
            tz.value = date.value;
            tz.name = date.text;

            TimeZoneOptionsRef.Add(tz);
        }
    }

    public override void Start()
    {
        // Captured before base.Start so OnProcedureRemoveClick can restore the original label.
        defaultProcedureNameText = ProcedureNameText.text;
        base.Start();
    }

    private void Update()
    {
        if (IsPanelOpen)
        {
            // Re-evaluated every frame while the panel is open, so the button follows each field
            // change.
            UpdateBtn.interactable = Validate();
        }
    }

    public bool Validate()
    {
        bool res = true;
        if (MeetingName.text.Length == 0)
        {
            res = false;
        }

        if (!WasStartDateSet)
        {
            res = false;
        }

        if (!WasEndDateSet)
        {
            res = false;
        }
        // A procedure is required only while its chooser field is active.
        if (procedureChooseField.activeSelf)
        {
            if(ActiveRoom.ProcedureRef == null)
            { res = false; }
        }

        return res;
    }

    public void SelectDate()
    {
        DialogManager.ShowDatePicker(ActiveRoom.StartDate.Year, ActiveRoom.StartDate.Month, ActiveRoom.StartDate.Day, (time) =>
        {
            // Keeps the current hour and minute and drops seconds when the date changes; the end
            // moves by the same number of days.
            var previousDate = ActiveRoom.StartDate.Date;
            this.ActiveRoom.StartDate = new DateTime(time.Year, time.Month, time.Day, ActiveRoom.StartDate.Hour, ActiveRoom.StartDate.Minute, 0);
            // For example, moving the start from the 10th to the 12th gives 2 days, so an end on
            // the 10th at 10:30 becomes the 12th at 10:30. This does not set WasStartDateSet.
            ActiveRoom.EndDate = ActiveRoom.EndDate.AddDays((ActiveRoom.StartDate.Date - previousDate).Days);
            // "d" is the culture's short date, while UpdateInfo writes MM/dd/yyyy.
            this.Date.text = ActiveRoom.StartDate.ToString("d");
        }, themeColor);
    }

    public void SelectStartTime()
    {
        DialogManager.ShowTimePicker(ActiveRoom.StartDate, (time) =>
        {
            ActiveRoom.StartDate = new DateTime(ActiveRoom.StartDate.Year, ActiveRoom.StartDate.Month, ActiveRoom.StartDate.Day, time.Hour, time.Minute, 0);
            WasStartDateSet = true;
            this.StartTime.text = ActiveRoom.StartDate.ToString("HH:mm");
        }, themeColor);
    }

    public void SelectEndTime()
    {
        // An unset end is seeded at start plus 30 minutes. A start of 14:00 opens the picker at
        // 14:30, and a start of 23:45 gives an end on the next day at 00:15.
        if (!WasEndDateSet)
            ActiveRoom.EndDate = ActiveRoom.StartDate.AddMinutes(30);

        DialogManager.ShowTimePicker(ActiveRoom.EndDate, (time) =>
        {
            // Only hour and minute change; the end keeps its own date, which follows changes
            // of the start date.
            ActiveRoom.EndDate = new DateTime(ActiveRoom.EndDate.Year, ActiveRoom.EndDate.Month, ActiveRoom.EndDate.Day, time.Hour, time.Minute, 0);
            WasEndDateSet = true;
            this.EndTime.text = ActiveRoom.EndDate.ToString("HH:mm");
        }, themeColor);
    }

    public TimeZoneListAdapter TimeZoneListAdapter;
    public Panel TimeZoneListAdapterPanel;
    /// <summary>
    /// Set by SearchTimezone.Awake and readable only inside this class.
    /// </summary>
    public SearchTimezone searchTz { private get; set; }

    public void SelectTimeZone()
    {
        TimeZoneListAdapterPanel.OpenPanel();
        // Shows the full list and, through SetData, makes it the list that selection indexes refer
        // to.
        SetData(TimeZoneOptionsRef);
    }

    public void SelectTimeZoneOption(int id)
    {
        // After a search with three matches, id 2 is the third match, not the third zone in the
        // full list.
        var list = FilteredTimeZones ?? TimeZoneOptionsRef;

        TimeZoneListAdapterPanel.ClosePanel();

        Debug.Log("selected " + list[id].offset);
        TimeZoneDiff = list[id].offset;
        TimeZone.text = list[id].name;
        searchTz.ResetInput();
    }

    public void Reset()
    {
        MeetingName.text = "";
        Date.text = "";
        StartTime.text = "";
        EndTime.text = "";
        TimeZone.text = "";
        ProcedureNameText.text = "Choose 3D Item...";


        // Each reset generates a fresh password.
        PasswordInputField.text = GenerateRoomPassword();

        ActiveRoom = new SupportRoomData("", Functions.GetRandom10DigitsNumber(9), Functions.GetRandom10DigitsNumber(6), false, "");
        ActiveRoom.StartDate = DateTime.Now;
        ActiveRoom.EndDate = DateTime.Now.AddMinutes(30);

        WasStartDateSet = false;
        WasEndDateSet = false;

        Debug.Log($"timezone ID {TimeZoneInfo.Local.Id}. curr: {System.TimeZone.CurrentTimeZone.StandardName}, {System.TimeZone.CurrentTimeZone}");

        // The local zone is looked up by Id against option.value, then by offset 0, then the first
        // entry. TimeZoneOptionsRef must therefore hold at least one entry.
        var localtimezone = TimeZoneOptionsRef.Find(option => option.value == TimeZoneInfo.Local.Id);

        if (localtimezone == null)
        {
            Debug.Log("Timezone not found!");
            localtimezone = TimeZoneOptionsRef.Find(option => option.offset == 0);

            if (localtimezone == null)
            {
                Debug.Log("Timezone default not found!");
                localtimezone = TimeZoneOptionsRef[0];
            }
        }

        Debug.Log($"localtimezone: {localtimezone.offset}, {localtimezone.name}");

        TimeZoneDiff = localtimezone.offset;
        TimeZone.text = localtimezone.name;
    }

    /// <summary>
    /// Four cryptographic random bytes form a uint, which is reduced modulo 851975832 and raised by
    /// 135489768, so the result is always in 135489768..987465599. For example, 1000000000 gives
    /// 148024168 and then 283513936.
    /// </summary>
    private static string GenerateRoomPassword()
    {
        var bytes = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }
        uint value = BitConverter.ToUInt32(bytes, 0);
        long password = 135489768L + value % (987465600L - 135489768L);
        return password.ToString();
    }

    /// <summary>
    /// Times are shown as stored, so LoadMeetingData converts them to local time before calling
    /// this.
    /// </summary>
    public void UpdateInfo()
    {
        MeetingName.text = ActiveRoom.RoomName;
        TimeZone.text = ActiveRoom.TimeZone;
        PasswordInputField.text = ActiveRoom.Password;
        Date.text = ActiveRoom.StartDate.ToString("MM/dd/yyyy");
        StartTime.text = ActiveRoom.StartDate.ToString("HH:mm");
        EndTime.text = ActiveRoom.EndDate.ToString("HH:mm");
    }

    public void CreateMeeting()
    {
        ActiveRoom.RoomName = MeetingName.text;

        // Picker-built values have unspecified kind, and ToUniversalTime treats them as local
        // time.
        ActiveRoom.StartDate = ActiveRoom.StartDate.ToUniversalTime();
        ActiveRoom.EndDate = ActiveRoom.EndDate.ToUniversalTime();

        if (this.IsNew)
        {
            ActiveRoom.CreatedBy = ApplicationConfig.ActiveUser;

            ActiveRoom.DateCreated = DateTime.Now;
        }
        ActiveRoom.Password = PasswordInputField.text;
        ActiveRoom.TimeZone = TimeZone.text;
        ActiveRoom.LastUpdate = DateTime.UtcNow;
        ActiveRoom.IsDirty = true;
        ActiveRoom.IsScheduled = true;

        if (this.IsNew)
        {
            // The success and failure callbacks both add the room to the list, so a failed create
            // still appears with IsDirty set.
            scheduleList.CreateRoomFunc(ActiveRoom).Then(meet =>
            {
                scheduleList.AddNewMeetingToList(ActiveRoom);

            }).Fail(() =>
            {
                scheduleList.AddNewMeetingToList(ActiveRoom);
            });
        }
        else
        {
            scheduleList.UpdateRoomFunc(ActiveRoom).Then(meet =>
            {
                // Rows are matched by RoomIdentifier and redraw from their own RoomDataRef.
                foreach (var meetingItem in scheduleList.AllMeetingItems)
                {
                    if (meetingItem.RoomDataRef.RoomIdentifier == ActiveRoom.RoomIdentifier)
                    {
                        meetingItem.UpdateInfo();
                    }
                }

            }).Fail(() =>
            {
                foreach (var meetingItem in scheduleList.AllMeetingItems)
                {
                    ActiveRoom.IsDirty = true;
                    if (meetingItem.RoomDataRef.RoomIdentifier == ActiveRoom.RoomIdentifier)
                    {
                        meetingItem.UpdateInfo();
                    }
                }
            });
        }
        ClosePanel();
    }

    /// <summary>
    /// Reset runs first, then the passed room object itself becomes ActiveRoom, and its stored UTC
    /// times are shifted to local time for editing.
    /// </summary>
    public void LoadMeetingData(SupportRoomData room)
    {
        Reset();
        ActiveRoom = room;
        ActiveRoom.StartDate = ActiveRoom.StartDate.ToLocalTime();
        ActiveRoom.EndDate = ActiveRoom.EndDate.ToLocalTime();
        IsNew = false;
        UpdateInfo();
        ButtnActionName.text = "Update";

        WasStartDateSet = true;
        WasEndDateSet = true;

        // The stored TimeZone text must equal an option name, since the offset is read from Find's
        // result.
        TimeZoneDiff = TimeZoneOptionsRef.Find(option => option.name == room.TimeZone).offset;

        OpenPanel();
    }

    /// <summary>
    /// A loaded room is edited in local time; closing the panel, saved or not, leaves its times in
    /// UTC again, as the schedule list keeps them.
    /// </summary>
    public override void ClosePanel(bool cb)
    {
        if (IsPanelOpen && !IsNew)
        {
            // Values already of UTC kind, as after CreateMeeting, are returned unchanged by a
            // second ToUniversalTime.
            ActiveRoom.StartDate = ActiveRoom.StartDate.ToUniversalTime();
            ActiveRoom.EndDate = ActiveRoom.EndDate.ToUniversalTime();
        }

        base.ClosePanel(cb);
    }

    public void CreateNewMeeting()
    {
        Reset();
        IsNew = true;
        // Reset has already cleared MeetingName, so the new room starts with an empty name.
        ActiveRoom = new SupportRoomData(MeetingName.text, Functions.GetRandom10DigitsNumber(9), Functions.GetRandom10DigitsNumber(6), false, "");
        ActiveRoom.StartDate = DateTime.Now;
        ActiveRoom.EndDate = DateTime.Now.AddMinutes(30);
        OpenPanel();
        this.ButtnActionName.text = "Create";
    }

    public void OnProcedureChooseClick()
    {

        // Offers only XR and AR procedures and stores the chosen identifier on the room.
        selectProcedure.Open(procedure =>
        {
            ProcedureNameText.text = procedure.ProcedureName;
            ActiveRoom.ProcedureRef = procedure.ProcedureIdentifier;
            selectProcedure.ClosePanels();
            procedureRemoveButton.SetActive(true);
        }, new List<ProcedureTypeEnum>() { ProcedureTypeEnum.XR, ProcedureTypeEnum.AR }, "Select Procedure");
    }

    public void OnProcedureRemoveClick()
    {
        ProcedureNameText.text = defaultProcedureNameText;
        // Clearing the reference makes Validate fail while the chooser field is active.
        ActiveRoom.ProcedureRef = null;
        procedureRemoveButton.SetActive(false);
    }

    public void SetData(List<TimeZoneOption> options)
    {
        TimeZoneListAdapter.SetData(options);
        // Stored so that SelectTimeZoneOption indexes into the same list the adapter shows.
        FilteredTimeZones = options;
    }
}
