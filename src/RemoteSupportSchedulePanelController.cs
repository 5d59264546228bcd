/*
 * Adapts the shared scheduling panel to remote support rooms. Each override supplies this room
 * type's title, page viewer or SupportRoomNetworkManager request. Starting a scheduled meeting
 * hands its form data to RemoteSupportPageController.OpenScheduledRemoteSupport, which joins the
 * meeting or creates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uPromise;

public class RemoteSupportSchedulePanelController : SchedulePanelController
{
    protected override void OnStartMeeting(ScheduleCreationFormData meetingData)
    {
        GetController<RemoteSupportPageController>().OpenScheduledRemoteSupport(meetingData);
    }

    protected override ScheduleController.Type GetRoomType()
    {
        return ScheduleController.Type.RemoteSupport;
    }

    protected override string GetRoomTitle()
    {
        return "Remote Support Meeting";
    }

    protected override GameObject GetPageViewer()
    {
        return GetViewer<RemoteSupportPageViewer>().gameObject;
    }

    protected override DigitalTwinsSelectionData GetAllDigitalTwins()
    {
        // Returns null, so remote support rooms supply no digital twin selection.
        return null;
    }

    protected override Promise<object> DeleteMeetingCall(string identifier)
    {
        // Each meeting call maps directly to the matching support room request and returns its
        // promise unchanged.
        return SupportRoomNetworkManager.DeleteSupportRoom(identifier);
    }

    protected override Promise<SupportRoomData> SendNewRoomCall(SupportRoomData data)
    {
        return SupportRoomNetworkManager.CreateSupportRoom(data);
    }

    protected override Promise<SupportRoomData> UpdateMeetingCall(SupportRoomData meeting)
    {
        return SupportRoomNetworkManager.UpdateSupportRoom(meeting);
    }

    protected override Promise<List<SupportRoomData>> GetAllMeetingsCall(DateTime time)
    {
        return SupportRoomNetworkManager.GetSupportRoomByDate(time);
    }

    protected override string GetRoomDeepLink(SupportRoomData meeting)
    {
        // The deep link comes from the room data itself.
        return meeting.GetRoomDeepLink();
    }
}
