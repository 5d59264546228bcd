/*
 * Shows one scheduled meeting in a list: its local start time, topic and ID, with a start button
 * and a more-options menu. A click on the more-options button and a right-click anywhere on the
 * item both raise the same event, anchored to that button's RectTransform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScheduledMeetingItemEvents
{
    public System.Action<ScheduleCreationFormData> OnStartMeeting;
    public System.Action<ScheduleCreationFormData, RectTransform> OnMoreOptionButtonClicked;
}

public class ScheduledMeetingItemViewer : Viewer<ScheduleCreationFormData, ScheduledMeetingItemEvents>,
    IPointerClickHandler
{
    [SerializeField] private FrontlineButton BackgroundButton;
    [SerializeField] private FrontlineButton StartButton;
    [SerializeField] private FrontlineButton moreOptionsButton;
    [SerializeField] private FrontlineText meetingDate;
    [SerializeField] private FrontlineText meetingTitle;
    [SerializeField] private FrontlineText meetingID;

    private ScheduleCreationFormData scheduleData;

    public override void Draw(ScheduleCreationFormData data)
    {
        scheduleData = data;
        // StartTime is converted to local time here, while the schedule form formats it as given.
        meetingDate.text = data.StartTime.ToLocalTime().ToString("dddd, MM/dd/yyyy HH:mm");
        meetingTitle.text = data.MeetingTopic;
        meetingID.text = "Meeting ID: " + data.MeetingID;
    }

    protected override void InitEvents()
    {
        StartButton.clicked += () => { events.OnStartMeeting?.Invoke(scheduleData); };

        moreOptionsButton.clicked += () =>
        {
            // The events?. guard lets a click arrive before events are assigned without throwing.
            events?.OnMoreOptionButtonClicked?.Invoke(scheduleData,
                moreOptionsButton.GetComponent<RectTransform>());
        };
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the right mouse button opens the menu from this handler.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            events?.OnMoreOptionButtonClicked?.Invoke(scheduleData,
                moreOptionsButton.GetComponent<RectTransform>());
        }
    }
}
