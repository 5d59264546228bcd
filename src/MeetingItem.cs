/*
 * A list row that shows one scheduled support room and passes its buttons on to other objects.
 * Init stores the room and fills the labels. Start, delete and edit hand the room, or this row, to
 * the injected join callback or to the owning schedule list. Share and copy build text from the
 * room's name, its times and a deep link, and isVirtualRoom decides which link is used.
 * JoinRoomFunc and scheduleList must be assigned before any button is pressed.
 */
using System;
using MaterialUI;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MeetingItem : MonoBehaviour
{
    public RTLTextMeshPro MeetingName;
    public Text MeetingDetails;
    public Text Date;
    public SupportRoomData RoomDataRef;

    public SupportRoomScheduleList scheduleList;
    /// <summary>
    /// Assigned from outside; StartMeeting calls it directly with the stored room.
    /// </summary>
    public Action<SupportRoomData> JoinRoomFunc;
    public bool isVirtualRoom;

    public void Init(SupportRoomData data)
    {
        // Stored first because UpdateInfo reads every label value from RoomDataRef.
        RoomDataRef = data;
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        MeetingName.text = RoomDataRef.RoomName;
        MeetingDetails.text = "Meeting ID: " + RoomDataRef.RoomIdentifier;
        // Month, day and time all come from StartDate converted from UTC to local time,
        // including daylight saving, so for UTC+2 with DST active 10:00 shows as 13:00.
        DateTime localStart = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(RoomDataRef.StartDate, DateTimeKind.Utc), TimeZoneInfo.Local);
        Date.text = localStart.ToString("MMM") + " " + localStart.ToString("dd") + "      " +  localStart.ToString("HH:mm");
    }

    public void StartMeeting()
    {
        JoinRoomFunc(RoomDataRef);
    }

    public void DeleteMeeting()
    {
        // Only the confirm callback removes the row through the list; the cancel callback does
        // nothing.
        DialogManager.ShowAlert("Are you sure you wish delete " + RoomDataRef.RoomName, () =>
        {
            scheduleList.DeleteMeeting(this);
        }, "Delete", "Delete Meeting", null, () =>
        {
            return;
        }, "Cancel");
    }

    public void ShareGoogle()
    {
        // Both times use the round-trip ISO form with hyphens and colons removed, joined by a
        // slash into the start/end pair that the calendar's dates parameter takes. The times are
        // used as stored, with no local conversion.
        string dates = RoomDataRef.StartDate.ToString("o").Replace("-",string.Empty).Replace(":",string.Empty) + "/" + RoomDataRef.EndDate.ToString("O").Replace("-",string.Empty).Replace(":",string.Empty);
        string deeplink = isVirtualRoom ? RoomDataRef.GetVirtualRoomDeepLink() : RoomDataRef.GetRoomDeepLink();
        Application.OpenURL("https://calendar.google.com/calendar/u/0/r/eventedit?text=" + RoomDataRef.RoomName + "&dates=" + dates + "&ctz="+ RoomDataRef.TimeZone + "&details=&location=" + deeplink);
    }

    public void CopyInfo()
    {
        var deeplink = isVirtualRoom ? RoomDataRef.GetVirtualRoomDeepLink() : RoomDataRef.GetRoomDeepLink();
        // "F" is the current culture's full date and time pattern, so the copied text depends on
        // the device locale.
        @ClipboardExtension.CopyToClipboard(RoomDataRef.RoomName + "\n Start : " + RoomDataRef.StartDate.ToString("F") + "\n End : " + RoomDataRef.EndDate.ToString("F") + "\n Link : " + deeplink);
        ToastManager.Show("Info Copied");
    }

    public void EditMeeting()
    {
        scheduleList.scheduleSetup.LoadMeetingData(RoomDataRef);
    }
}
