/*
 * Abstract base for a scheduled-meetings panel: it keeps a list of SupportRoomData in memory,
 * saves it under a per-user key, and sends creations, edits and deletions to a server through
 * abstract calls that a subclass supplies. A repeating SyncMeetings reloads the local copy,
 * retries records flagged dirty, then replaces the list with the server's. IsDirty, together with
 * IsDeleted or IsScheduled, records which request must be retried, so a failed change is kept and
 * sent again on a later sync. DrawList renders the list only while the page viewer is active, and
 * the create and edit forms are handed to ScheduleController.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Static;
using Newtonsoft.Json;
using uPromise;
using UnityEngine;
using BestHTTP;

public abstract class SchedulePanelController : FrontlineUIController
{
    #region Variables
    /// <summary>
    /// Replaced wholesale by the local load and by the server fetch; each local change to it is
    /// followed by SaveLocalMeetings.
    /// </summary>
    private List<SupportRoomData> allMeetings = new List<SupportRoomData>();

    private GameObject pageViewer;

    private Viewer<ScheduledMeetingsPanelData, ScheduledMeetingsPanelEvents> schedulePanelViewer;
    private ScheduleController scheduleController;

    /// <summary>
    /// Appended to the active user's id to form the save key; changing it would stop earlier saved
    /// meetings from loading.
    /// </summary>
    private const string SAVE_ID = "Scheduale";
    #endregion

    #region Abstract Methods
    protected abstract void OnStartMeeting(ScheduleCreationFormData meetingData);
    protected abstract ScheduleController.Type GetRoomType();
    protected abstract string GetRoomTitle();
    protected abstract GameObject GetPageViewer();
    protected abstract DigitalTwinsSelectionData GetAllDigitalTwins();

    protected abstract Promise<object> DeleteMeetingCall(string identifier);
    protected abstract Promise<SupportRoomData> SendNewRoomCall(SupportRoomData supportRoomData);
    protected abstract Promise<SupportRoomData> UpdateMeetingCall(SupportRoomData meeting);
    protected abstract Promise<List<SupportRoomData>> GetAllMeetingsCall(System.DateTime time);


    protected abstract string GetRoomDeepLink(SupportRoomData meeting);
    #endregion

    /// <summary>
    /// When the panel is active, reruns the enable path, which re-reads the page viewer and redraws
    /// the list.
    /// </summary>
    public void PageWasChanges()
    {
        GetPageViewer();
        if (IsPanelOpen())
        {
            OnPanelEnabled();
        }
    }

    #region MonoBehaviour Methods
    /// <summary>
    /// Guests get no schedule panel, because the component destroys itself before any sync is
    /// scheduled. Otherwise syncing starts at once and repeats every 60 seconds.
    /// </summary>
    private void Start()
    {
        if (ApplicationConfig.IsLoggedAsGuest)
        {
            Destroy(this);
            return;
        }

        InvokeRepeating(nameof(SyncMeetings), 0, 60f);
        schedulePanelViewer = GetViewer<ScheduledMeetingsPanelViewer>();
        pageViewer = GetPageViewer();
        scheduleController = GetController<ScheduleController>();


        ScheduledMeetingsPanelEvents events = schedulePanelViewer.GetEvents();
        events.OnPanelEnabled += OnPanelEnabled;
        events.OnPanelDisabled += OnPanelDisabled;
        events.OnMoreOptionButtonClicked += ShowContextMenu;
        events.OnStartMeeting += StartMeeting;
    }
    #endregion

    #region Panel
    /// <summary>
    /// Like the other panel actions, this is ignored while the page viewer is inactive.
    /// </summary>
    private void StartMeeting(ScheduleCreationFormData meetingData)
    {
        if (!IsPageOpen())
        {
            return;
        }

        OnStartMeeting(meetingData);
    }

    /// <summary>
    /// Draws a closed panel with a null list; forceClose is passed on as ChangeStateImmediately.
    /// </summary>
    public void ClosePanel(bool showOpener = true, bool forceClose = true)
    {
        schedulePanelViewer.Draw(new ()
        {
            allSchedules = null,
            ShowOpener = showOpener,
            ChangeStateImmediately = forceClose,
            PanelIsOpen = false
        });
    }

    /// <summary>
    /// Each entry's callback captures the clicked meeting's form data; edit and delete look up the
    /// stored record by MeetingID.
    /// </summary>
    private void ShowContextMenu(ScheduleCreationFormData meetingData, RectTransform rectTransform)
    {
        if (!IsPageOpen())
        {
            return;
        }

        ContextMenuItemData edit = new ()
        {
            Text = () => "View \\ Edit",
            Callback = () => OpenEditScheduleForm(meetingData)
        };

        ContextMenuItemData share = new ()
        {
            Text = () => "Copy invite info",
            Callback = () => CopyMeetingInfo(meetingData)
        };

        ContextMenuItemData shareGoogle = new ()
        {
            Text = () => "Google calendar",
            Icon = AppIcons.Type.google,
            IconColor = ContentColor.Secondary,
            Callback = () => ShareGoogle(meetingData)
        };

        ContextMenuItemData delete = new ()
        {
            Text = () => "Delete",
            Icon = AppIcons.Type.Unstar,
            IconColor = ContentColor.Danger,
            Callback = () => DeleteMeeting(meetingData)
        };

        SELVEVIK.ContextMenu.FrontlineContextMenuManager.OpenContextMenu(edit, share, shareGoogle, delete);
    }

    /// <summary>
    /// Dates are round-trip ISO 8601 strings with '-' and ':' removed, joined start/end. The
    /// location is the room link when there is no item identifier and the virtual-room link
    /// otherwise, and the page opens in the browser.
    /// </summary>
    private void ShareGoogle(ScheduleCreationFormData meetingData)
    {
        SupportRoomData meeting = allMeetings.Find(meeting => meeting.RoomIdentifier == meetingData.MeetingID);
        System.DateTime start = meeting.StartDate;
        System.DateTime end = meeting.EndDate;

        string dateTime = start.ToString("o").Replace("-", string.Empty).Replace(":", string.Empty)
            + "/" +
            end.ToString("O").Replace("-", string.Empty).Replace(":", string.Empty);

        string location = string.IsNullOrEmpty(meetingData.ItemIdentifier) ? meeting.GetRoomDeepLink() : meeting.GetVirtualRoomDeepLink();

        Application.OpenURL($"https://calendar.google.com/calendar/u/0/r/eventedit?text={meeting.RoomName}&dates={dateTime}&ctz={meeting.TimeZone}&details=&location={location}");
    }

    /// <summary>
    /// Same summary as the form's copy, but without the meeting ID and password lines.
    /// </summary>
    private void CopyMeetingInfo(ScheduleCreationFormData meetingData)
    {
        GUIUtility.systemCopyBuffer =
            meetingData.MeetingTopic +
            $" Start : {meetingData.StartTime:dddd, MMMM dd, yyyy hh:mm:ss tt}\n" +
            $" End : {meetingData.StartTime.AddHours(meetingData.hours).AddMinutes(meetingData.minutes):dddd, MMMM dd, yyyy hh:mm:ss tt}\n" +
            " Link : " + meetingData.MeetingLink;

        MaterialUI.ToastManager.Show("Meeting info was copied to your clipboard");
    }

    /// <summary>
    /// The page viewer is re-read because the subclass may return a different one. CancelInvoke
    /// drops the running repeat before a new one starts, so an open page syncs at once without two
    /// repeats.
    /// </summary>
    private void OnPanelEnabled()
    {
        pageViewer = GetPageViewer();

        if (IsPageOpen())
        {
            CancelInvoke();
            InvokeRepeating(nameof(SyncMeetings), 0, 60f);
        }

        DrawList();
    }

    /// <summary>
    /// While the page is still open, the 60-second sync is scheduled again.
    /// </summary>
    private void OnPanelDisabled()
    {
        if (!IsPageOpen())
        {
            return;
        }

        InvokeRepeating(nameof(SyncMeetings), 0, 60f);
    }

    private bool IsPageOpen()
    {
        return pageViewer.gameObject.activeSelf;
    }

    /// <summary>
    /// Unity's bool check on the viewer covers a missing or destroyed viewer before its GameObject
    /// is read.
    /// </summary>
    private bool IsPanelOpen()
    {
        return schedulePanelViewer && schedulePanelViewer.gameObject.activeSelf;
    }
    #endregion

    #region Schedule

    /// <summary>
    /// New meetings come back from the form through AddMeeting.
    /// </summary>
    public void OpenCreateScheduleForm()
    {
        if (!IsPageOpen())
        {
            return;
        }

        scheduleController.OpenSchedule(GetRoomType(), AddMeeting, GetAllDigitalTwins());
    }

    /// <summary>
    /// Only meetings already in the list can be edited; on finish, the edited form data is copied
    /// into the found record and sent.
    /// </summary>
    private void OpenEditScheduleForm(ScheduleCreationFormData meetingData)
    {
        SupportRoomData meetingToUpdate = allMeetings.Find(meeting => meeting.RoomIdentifier == meetingData.MeetingID);
        if (meetingToUpdate is null)
        {
            return;
        }

        scheduleController.OpenEditSchedule(meetingData, () => UpdateMeeting(meetingToUpdate, meetingData));
    }

    /// <summary>
    /// Builds the record from the form as clean, adds it, saves it locally and only then sends it;
    /// SendNewRoom marks it for retry if the request fails. The end time is start plus duration,
    /// e.g. 09:00 plus 1 h 15 min gives 10:15.
    /// </summary>
    private void AddMeeting(ScheduleCreationFormData meetingData)
    {
        SupportRoomData supportRoomData = new (meetingData.MeetingTopic,
                                               meetingData.MeetingID,
                                               meetingData.MeetingPassword,
                                               meetingData.requiredHostAddmission,
                                               "")
        {
            IsDirty = false,
            StartDate = meetingData.StartTime,
            EndDate = meetingData.StartTime.AddHours(meetingData.hours).AddMinutes(meetingData.minutes),
            ProcedureRef = meetingData.ItemIdentifier,
            ProcedureWorkspace = ApplicationConfig.LoadedProcedure?.importedFromWorkspace,
            workspace = ApplicationConfig.ActiveDomain,
            ProjectRef = meetingData.ProjectIdentifier,
            TimeZone = System.TimeZoneInfo.Local.StandardName
        };

        System.DateTime meetingTime = meetingData.StartTime;
        supportRoomData.StartDate = meetingTime;
        supportRoomData.EndDate = meetingTime.AddHours(meetingData.hours).AddMinutes(meetingData.minutes);

        allMeetings.Add(supportRoomData);
        SaveLocalMeetings();
        SendNewRoom(supportRoomData);

        DrawList();
    }

    /// <summary>
    /// Success removes the record. Failure keeps it flagged as dirty and deleted so that a later
    /// sync retries the delete. Either way the list is saved and redrawn.
    /// </summary>
    private void DeleteMeeting(SupportRoomData meetingData)
    {
        DeleteMeetingCall(meetingData.RoomIdentifier)
            .Then(() => allMeetings.Remove(meetingData))
            .Fail(() =>
            {
                meetingData.IsDirty = true;
                meetingData.IsDeleted = true;
            })
            .Finally(() =>
            {
                SaveLocalMeetings();
                DrawList();
            });
    }


    private void DeleteMeeting(ScheduleCreationFormData meetingData) 
    { 
        SupportRoomData meetingToUpdate = allMeetings.Find(meeting => meeting.RoomIdentifier == meetingData.MeetingID);
        if(meetingToUpdate is null)
        {
            return;
        }
        DeleteMeeting(meetingToUpdate);
    }

    #region Sync with Server
    /// <summary>
    /// Success clears both flags; failure sets IsDirty and IsScheduled, which
    /// UpdateAllDirtyMeetings maps back to another send.
    /// </summary>
    private void SendNewRoom(SupportRoomData supportRoomData)
    {
        SendNewRoomCall(supportRoomData)
            .Then(() =>
            {
                supportRoomData.IsDirty = false;
                supportRoomData.IsScheduled = false;
                SaveLocalMeetings();
            })
            .Fail(() => 
            {
                supportRoomData.IsDirty = true;
                supportRoomData.IsScheduled = true;
                SaveLocalMeetings();
            });
    }

    /// <summary>
    /// The whole list is serialized to one JSON string under the per-user key, so each save
    /// overwrites the previous one.
    /// </summary>
    private void SaveLocalMeetings()
    {
        ES3.Save(ApplicationConfig.ActiveUser.id + SAVE_ID, JsonConvert.SerializeObject(allMeetings));
    }

    /// <summary>
    /// For each dirty record the retry order is delete first, then resend an unsent creation, else
    /// update; clean records are skipped.
    /// </summary>
    private void UpdateAllDirtyMeetings()
    {
        foreach (SupportRoomData meeting in allMeetings)
        {
            if (!meeting.IsDirty)
            {
                continue;
            }

            if (meeting.IsDeleted)
            {
                DeleteMeeting(meeting);
                continue;
            }

            if (meeting.IsScheduled)
            {
                SendNewRoom(meeting);
                continue;
            }

            UpdateMeeting(meeting);
        }
    }

    /// <summary>
    /// With form data, the edited fields are copied into the record before sending; without it, as
    /// in the retry path, the record is sent unchanged.
    /// </summary>
    private void UpdateMeeting(SupportRoomData meeting, ScheduleCreationFormData meetingData = null)
    {
        if(meetingData is not null)
        {
            meeting.RoomName = meetingData.MeetingTopic;
            meeting.ProjectRef = meetingData.ProjectIdentifier;
            meeting.ProcedureRef = meetingData.ItemIdentifier;
            meeting.Password = meetingData.MeetingPassword;
            meeting.StartDate = meetingData.StartTime;
            meeting.EndDate = meetingData.StartTime.AddHours(meetingData.hours).AddMinutes(meetingData.minutes);
            meeting.TimeZone = System.TimeZoneInfo.Local.StandardName;
        }
        UpdateMeetingCall(meeting)
            .Then(() => 
            {
                meeting.IsDirty = false;
                SaveLocalMeetings();
            })
            .Fail((err) => 
            { 
                meeting.IsDirty = true;

                // Status 532 drops the meeting locally instead of keeping it for retry; any other
                // failure, or no answer at all, keeps the dirty edit stored for the next sync.
                if ((err as HTTPResponse)?.StatusCode == 532)
                {
                    allMeetings.Remove(meeting);
                }
                SaveLocalMeetings();
            })
            .Finally(DrawList);

    }

    /// <summary>
    /// The local copy replaces the list only when it loads; then pending changes are retried and
    /// the server list is fetched, which replaces the list again on success.
    /// </summary>
    private void SyncMeetings()
    {
        List<SupportRoomData> allLocalMeetings = GetAllLocalMeetings();
        if (allLocalMeetings is not null)
        {
            allMeetings = allLocalMeetings;
            DrawList();
        }

        UpdateAllDirtyMeetings();

        GetAllMeetingsFromServer();
    }

    /// <summary>
    /// Sorted with the newest start first, the same order the local load uses.
    /// </summary>
    private void GetAllMeetingsFromServer()
    {
        GetAllMeetingsCall(System.DateTime.UtcNow)
            .Then(list =>
            {
                allMeetings = list.OrderByDescending(meeting => meeting.StartDate).ToList();
                DrawList();
            })
            .Fail(() => Debug.LogError("Failed to get all Remote Support scheduled meetings"));
    }
    #endregion

    /// <summary>
    /// Each record becomes form data for the panel, and its duration is split into whole hours and
    /// minutes rounded to a quarter hour.
    /// </summary>
    private void DrawList()
    {
        if (!IsPageOpen())
        {
            return;
        }

        schedulePanelViewer.Draw(new ()
        {
            allSchedules = allMeetings.Select(meeting => new ScheduleCreationFormData
            {
                FormTitle = GetRoomTitle(),
                MeetingTopic = meeting.RoomName,
                StartTime = meeting.StartDate,
                hours = (meeting.EndDate - meeting.StartDate).Hours,
                minutes = FindClosestQuarter((meeting.EndDate - meeting.StartDate).Minutes),
                requiredPassword = true,
                requiredHostAddmission = meeting.RequireAdmission,
                FormIcon = AppIcons.Type.RemoteSupport,
                ItemIdentifier = meeting.ProcedureRef,
                MeetingPassword = meeting.Password,
                MeetingID = meeting.RoomIdentifier,
                MeetingLink = GetRoomDeepLink(meeting),
                DigitalTwins = GetAllDigitalTwins()
            }).ToList()
        });
    }

    /// <summary>
    /// Rounds to the nearest 15 with 8 or more rounding up, capped at 45, e.g. 7 gives 0, 8 gives
    /// 15, and 53 gives 60, which is capped to 45.
    /// </summary>
    private int FindClosestQuarter(int time)
    {
        return Mathf.Min(15 * ((time + 7) / 15), 45);
    }

    /// <summary>
    /// Returns null when the key is missing, the read throws or yields an empty string, or
    /// deserializing throws; SyncMeetings treats null as a sign to keep its current list.
    /// </summary>
    private List<SupportRoomData> GetAllLocalMeetings()
    {
        string key = ApplicationConfig.ActiveUser.id + SAVE_ID;

        List<SupportRoomData> allMeetings = null;
        if (ES3.KeyExists(key))
        {
            string allMeetingsJson = "";
            try
            {
                allMeetingsJson = ES3.Load<string>(key);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning($"Failed to read local remote support schedule meetings file.\nError: {e}");
            }

            if (string.IsNullOrEmpty(allMeetingsJson))
            {
                return null;
            }

            try
            {
                allMeetings = JsonConvert.DeserializeObject<List<SupportRoomData>>(allMeetingsJson).OrderByDescending(meeting => meeting.StartDate).ToList();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning($"Failed to deserialize local remote support schedule meetings file json.\nError : {e}");
            }
        }

        return allMeetings;
    }
    #endregion
}
