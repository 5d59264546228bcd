/*
 * Side panel that lists scheduled meetings. Draw first applies the requested open or closed state.
 * It then rebuilds the list by destroying every child of contentHolder and creating one
 * ScheduledMeetingItemViewer per schedule, wiring each item's events to the panel's own. The
 * overrides place the opener: it stays where it is when open and slides left by three quarters of
 * its width when closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScheduledMeetingsPanelData : SidePanelData
{
    public List<ScheduleCreationFormData> allSchedules;
}

public class ScheduledMeetingsPanelEvents
{
    public System.Action<ScheduleCreationFormData> OnStartMeeting;
    public System.Action<ScheduleCreationFormData, RectTransform> OnMoreOptionButtonClicked;
    public System.Action OnPanelEnabled;
    public System.Action OnPanelDisabled;
}

public class ScheduledMeetingsPanelViewer : GeneralSidePanelViewer<ScheduledMeetingsPanelData,
    ScheduledMeetingsPanelEvents>
{
    [SerializeField] private RectTransform openerAnchor;
    [SerializeField] private GameObject uiHolder;
    [SerializeField] private Transform contentHolder;

    public override void Draw(ScheduledMeetingsPanelData data)
    {
        // A null PanelIsOpen leaves the current open state untouched. Otherwise
        // ChangeStateImmediately chooses the instant ForceOpen/ForceClose over the animated
        // Open/Close.
        if (data.PanelIsOpen != null)
        {
            if ((bool)data.PanelIsOpen == true)
            {
                if ((bool)data.ChangeStateImmediately == true)
                {
                    ForceOpen();
                }
                else
                {
                    Open();
                }
            }
            else
            {
                if ((bool)data.ChangeStateImmediately == true)
                {
                    ForceClose();
                }
                else
                {
                    Close();
                }
            }
        }

        SetOpenerVisibility(data.ShowOpener);

        // A null list keeps the items already shown, while an empty list clears them all.
        if (data.allSchedules == null)
        {
            return;
        }
        
        // Unity destroys these at the end of the frame, so the old children are still under
        // contentHolder while the new items are added.
        RemoveAllContent();
        
        foreach (var scheduleData in data.allSchedules)
        {
            var viewer = ViewersManager.GetViewer<ScheduledMeetingItemViewer>(contentHolder);
            viewer.Draw(scheduleData);
            var events = viewer.GetEvents();
            // Assignment replaces any handler the item already had. The lambdas read this.events
            // at click time, so later changes to the panel's handlers take effect.
            events.OnStartMeeting = value => { this.events.OnStartMeeting?.Invoke(value); };
            events.OnMoreOptionButtonClicked = (value, rect) => { this.events.OnMoreOptionButtonClicked?.Invoke(value, rect); };
        }
    }

    private void RemoveAllContent()
    {
        foreach (Transform child in contentHolder)
        {
            Destroy(child.gameObject);
        }
    }

    protected override void InitEvents()
    {
    }

    private void OnEnable()
    {
        // events may not be set yet when the object is first enabled, hence the null check.
        events?.OnPanelEnabled?.Invoke();
    }

    private void OnDisable()
    {
        events?.OnPanelDisabled?.Invoke();
    }

    protected override bool ShowCurrentPage()
    {
        uiHolder.SetActive(true);
        // Showing the page only turns uiHolder on, and the method reports success unconditionally.
        return true;
    }

    protected override Vector2 GetOpenerOpenPositions(RectTransform openerTransform)
    {
        return openerTransform.anchoredPosition;
    }

    protected override Vector2 GetOpenerClosedPositions(RectTransform openerTransform)
    {
        // Example: an opener 40 wide at x 100 closes to x 70.
        return openerTransform.anchoredPosition - 0.75f * openerTransform.sizeDelta.x * Vector2.right;
    }

    protected override void LerpOpener(RectTransform openerTransform, Vector2 startPosition, Vector2 endPosition, float t)
    {
        // Vector2.Lerp clamps t to 0..1, so t = 0 gives the start position and t = 1 the end
        // position.
        openerTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, t);
    }

    protected override void HidePages()
    {
        uiHolder.SetActive(false);
    }
}
