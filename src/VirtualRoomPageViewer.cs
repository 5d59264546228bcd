/*
 * Wraps a digital twin selection list with join-room and create-meeting buttons. Draw passes the
 * data straight to the list, and InitEvents turns the list's chosen procedure into its identifier
 * for the page events.
 */
using UnityEngine;

public class VirtualRoomPageViewer : Viewer<DigitalTwinsSelectionData, VirtualRoomPageEvents>
{
	[SerializeField]
	private Viewer<DigitalTwinsSelectionData, DigitalTwinsSelectionEvents> selectionList = default;

	[SerializeField]
	private FrontlineButton joinRoomButton = default;

	[SerializeField]
	private FrontlineButton createMeetingButton = default;
	[SerializeField]
	private Frontline.ScriptableData.Events.ScriptableEventInvoker<bool> openImmersiveRoomSettingsPanelEvent = default;

	private void Start()
	{
		// Create meeting raises a scriptable event with true to open the room settings panel, not
		// a page event.
		createMeetingButton.clicked += () =>
		{
			openImmersiveRoomSettingsPanelEvent.Invoke( true );
		};
	}

	public override void Draw(DigitalTwinsSelectionData data)
	{
		selectionList.Draw(data);
	}

	protected override void InitEvents()
	{
		// Listeners get only the procedure's identifier, not the whole procedure.
		selectionList.GetEvents().OnDigitalTwinChosen += (procedure) =>
		{
			events.OnDigitalTwinChosen?.Invoke(procedure.ProcedureIdentifier);
		};

		joinRoomButton.clicked += () =>
		{
			events.OnJoinRoomClicked?.Invoke();
		};
	}
}
