/*
 * Opens the meeting form in a popup, either for a new meeting whose ID, password, link, title and
 * icon are derived from the meeting type, or for an existing meeting's data. Both entry paths
 * store the form data in the shared data field and the finish callback in OnEditFinished, then
 * subscribe the same handlers to the new viewer's events. The day and hour pickers write back into
 * data.StartTime and redraw the form. Creating passes the form data to the stored callback and
 * closes the popup, while copying builds a plain-text invite summary.
 */
using System;
using SELVEVIK;
using SELVEVIK.Static;
using SELVEVIK.Tools;
public class ScheduleController : FrontlineUIController
{
    /// <summary>
    /// Replaced by every Open call; create and cancel close this viewer's GameObject, so it must
    /// point at the popup that is currently shown.
    /// </summary>
    Viewer<ScheduleCreationFormData, ScheduleCreationFormEvents> creationForm;
    ScheduleCreationFormData data;
    /// <summary>
    /// Set by both Open methods and invoked by CreateSchedule; in edit mode it wraps a
    /// parameterless callback that ignores the form data it receives.
    /// </summary>
    System.Action<ScheduleCreationFormData> OnEditFinished;

    public void OpenSchedule(Type meetingType, Action<ScheduleCreationFormData> callback, DigitalTwinsSelectionData digitalTwins)
    {
        OnEditFinished = callback;

        // Only RemoteSupport gets a generated password, and every other type gets an empty one, so
        // requiredPassword below and the password line in copied text both depend on the type.
        string MeetingID = Functions.GetRandom10DigitsNumber(9);
        string MeetingPassword;
        if (meetingType == Type.RemoteSupport)
        {
            MeetingPassword = Functions.GetRandom10DigitsNumber(6);
        }
        else
        {
            MeetingPassword = "";
        }

        string MeetingLink;
        // The link embeds the ID, plus the password for remote support, under the configured
        // server endpoint; an unlisted type gets an empty link.
        switch (meetingType)
        {
            case Type.RemoteSupport:
                MeetingLink = ApplicationConfig.ServerEndPoint + "/deep/meet/" + MeetingID + "/" + MeetingPassword;
                break;
            case Type.VirtualRoom:
                MeetingLink = ApplicationConfig.ServerEndPoint + "/deep/virtualroom/" + MeetingID;
                break;
            default:
                MeetingLink = "";
                break;
        }

        // The title feeds both FormTitle and the topic, e.g. "Remote Support Meeting" becomes the
        // topic "Remote Support" once " Meeting" is removed; an unlisted type leaves both empty.
        string title;
        switch (meetingType)
        {
            case Type.RemoteSupport:
                title = "Remote Support Meeting";
                break;
            case Type.VirtualRoom:
                title = "Virtual Room Meeting";
                break;
            default:
                title = "";
                break;
        }

        AppIcons.Type icon;
        switch (meetingType)
        {
            case Type.RemoteSupport:
                icon = AppIcons.Type.CamcorderSelected;
                break;
            case Type.VirtualRoom:
                icon = AppIcons.Type.VirtualRoomSelected;
                break;
            default:
                icon = AppIcons.Type.Logo;
                break;
        }

        // A fresh viewer is opened on each call, which is why every handler below is subscribed
        // again on its events object.
        creationForm = PopupWindowsManager.OpenPrefabViewerInPopupCanvas<ScheduleCreationFormViewer>(true);
        // Defaults are a 1 hour 15 minute meeting starting now, with host admission required.
        // CreationCondition lets remote support be created without an item, while virtual rooms
        // need a non-empty ItemIdentifier.
        data = new ScheduleCreationFormData
        {
            requiredPassword = meetingType == Type.RemoteSupport,
            hours = 1,
            minutes = 15,
            FormIcon = icon,
            FormTitle = title,
            ItemIdentifier = "",
            MeetingLink = MeetingLink,
            MeetingPassword = MeetingPassword,
            MeetingTopic = title.Replace(" Meeting", ""),
            requiredHostAddmission = true,
            StartTime = DateTime.Now,
            MeetingID = MeetingID,
            DigitalTwins = digitalTwins,
            CreationCondition = ((ScheduleCreationFormData data) => meetingType == Type.RemoteSupport || !String.IsNullOrEmpty(data.ItemIdentifier))
        };

        creationForm.Draw(data);

        ScheduleCreationFormEvents events = creationForm.GetEvents();
        events.OnStartDayButtonClicked += StartEditMeetingDay;
        events.OnStartHourButtonClicked += StartEditMeetingHour;
        events.OnCreate += CreateSchedule;
        events.OnCancel += () => PopupWindowsManager.ClosePrefabViewer(creationForm.gameObject);
        // The link argument is ignored; the text is rebuilt from the data field when the copy
        // happens, so it includes any date or time edits.
        events.OnCopyLink += (string link) => CopyMeetingToClipboard(data);
    }

    /// <summary>
    /// Also clears isEditing on the passed data, which CreateSchedule later reads to decide on its
    /// extra toast. The end time is start plus hours plus minutes, e.g. 10:00 with 1 h 15 min
    /// prints 11:15. The password line appears only when a password is set.
    /// </summary>
    private void CopyMeetingToClipboard(ScheduleCreationFormData meetingData)
    {
        meetingData.isEditing = false;
        string copy = meetingData.MeetingTopic;
        copy += $" Start : {meetingData.StartTime:dddd, MMMM dd, yyyy hh:mm:ss tt}\n";
        copy += $" End : {meetingData.StartTime.AddHours(meetingData.hours).AddMinutes(meetingData.minutes):dddd, MMMM dd, yyyy hh:mm:ss tt}\n";
        copy += " Meeting ID : " + meetingData.MeetingID + "\n";
        if (!String.IsNullOrEmpty(meetingData.MeetingPassword))
        {
            copy += " Meeting Password : " + meetingData.MeetingPassword + "\n";
        }
        copy += " Link : " + meetingData.MeetingLink;
        UnityEngine.GUIUtility.systemCopyBuffer = copy;
        MaterialUI.ToastManager.Show("Meeting info was copied to your clipboard");
    }

    /// <summary>
    /// Opens a date picker on the current start date in the theme's main color; the chosen value
    /// comes back through OnMeetingDayEdited.
    /// </summary>
    private void StartEditMeetingDay(DateTime date)
    {
        UnityEngine.Color dayColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Normal.Color;
        PopupWindowsManager.OpenChooseDatePopup(date.Year, date.Month, date.Day, dayColor, OnMeetingDayEdited);
    }

    private void StartEditMeetingHour(DateTime date)
    {
        UnityEngine.Color dayColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Normal.Color;
        PopupWindowsManager.OpenChooseTimePopup(date, dayColor, OnMeetingHourEdited);
    }

    /// <summary>
    /// Replaces only the date and keeps the time of day, e.g. picking the 5th on a start of the 1st
    /// at 14:30 gives the 5th at 14:30.
    /// </summary>
    private void OnMeetingDayEdited(DateTime newDate)
    {
        data.StartTime = new DateTime(newDate.Year, newDate.Month, newDate.Day, data.StartTime.Hour, data.StartTime.Minute, data.StartTime.Second);
        creationForm.Draw(data);
    }

    /// <summary>
    /// Replaces only the time of day and keeps the date already chosen.
    /// </summary>
    private void OnMeetingHourEdited(DateTime newDate)
    {
        data.StartTime = new DateTime(data.StartTime.Year, data.StartTime.Month, data.StartTime.Day, newDate.Hour, newDate.Minute, newDate.Second);
        creationForm.Draw(data);
    }

    /// <summary>
    /// The callback runs before the popup closes; when isEditing is still set, a second toast
    /// follows the first.
    /// </summary>
    private void CreateSchedule(ScheduleCreationFormData data)
    {
        OnEditFinished?.Invoke(data);
        PopupWindowsManager.ClosePrefabViewer(creationForm.gameObject);
        MaterialUI.ToastManager.ShowInstantly("Meeting created");
        if (data.isEditing)
        {
            MaterialUI.ToastManager.ShowInstantly("Meeting updated");
        }
    }


    /// <summary>
    /// Marks the passed data as editing and makes it the shared data, so the day and hour pickers
    /// change that same object in place.
    /// </summary>
    public void OpenEditSchedule(ScheduleCreationFormData meetingData, Action callback)
    {

        meetingData.isEditing = true;
        this.data = meetingData;
        OnEditFinished = (ScheduleCreationFormData data) => callback?.Invoke();


        creationForm = PopupWindowsManager.OpenPrefabViewerInPopupCanvas<ScheduleCreationFormViewer>(true);
        
        creationForm.Draw(meetingData);

        ScheduleCreationFormEvents events = creationForm.GetEvents();
        events.OnStartDayButtonClicked += StartEditMeetingDay;
        events.OnStartHourButtonClicked += StartEditMeetingHour;
        events.OnCreate += CreateSchedule;
        events.OnCancel += () => PopupWindowsManager.ClosePrefabViewer(creationForm.gameObject);
        events.OnCopyLink += (string link) => CopyMeetingToClipboard(data);
    }


    public enum Type
    {
        RemoteSupport,
        VirtualRoom
    }

}
