/*
 * Adapts the shared scheduling panel to virtual rooms by routing each meeting operation to the
 * matching SupportRoomNetworkManager call and by supplying the room type, title, page viewer and
 * deep link. Starting a meeting hands off to VirtualRoomPageController, which joins the room or
 * creates it when the join fails. The digital twin list comes from the public AllProjects list as
 * it stands when requested.
 */
using SELVEVIK.Data;
using System;
using System.Collections.Generic;
using uPromise;
using UnityEngine;

public class VirtualRoomSchedulePanelController : SchedulePanelController
{
    public List<Project> AllProjects;

    protected override void OnStartMeeting(ScheduleCreationFormData meetingData)
    {
        GetController<VirtualRoomPageController>().OpenScheduledMeeting(meetingData);
    }

    protected override ScheduleController.Type GetRoomType()
    {
        return ScheduleController.Type.VirtualRoom;
    }

    protected override string GetRoomTitle()
    {
        return "Virtual Room Meeting";
    }

    protected override GameObject GetPageViewer()
    {
        return GetViewer<VirtualRoomPageViewer>().gameObject;
    }

    protected override DigitalTwinsSelectionData GetAllDigitalTwins()
    {
        // A new selection object is built on each call, but it shares the AllProjects list instead
        // of copying it.
        return new DigitalTwinsSelectionData { AllProjects = AllProjects };
    }

    protected override Promise<object> DeleteMeetingCall(string identifier)
    {
        return SupportRoomNetworkManager.DeleteVirtualRoom(identifier);
    }

    protected override Promise<SupportRoomData> SendNewRoomCall(SupportRoomData data)
    {
        return SupportRoomNetworkManager.CreateVirtualRoom(data);
    }

    protected override Promise<SupportRoomData> UpdateMeetingCall(SupportRoomData meeting)
    {
        return SupportRoomNetworkManager.UpdateVirtualRoom(meeting);
    }

    protected override Promise<List<SupportRoomData>> GetAllMeetingsCall(DateTime time)
    {
        return SupportRoomNetworkManager.GetVirtualRoomByDate(time);
    }

    protected override string GetRoomDeepLink(SupportRoomData meeting)
    {
        return meeting.GetVirtualRoomDeepLink();
    }
}
