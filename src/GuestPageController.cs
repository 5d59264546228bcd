/*
 * Draws the guest page with a number that SELVEVIK.Tools.Functions.StringToInt derives from the
 * device identifier. It then connects the page's two join events to the remote support and virtual
 * room controllers, which open their join panel or popup.
 */
using BestHTTP;
using SELVEVIK.NetworkManagement.Core;
using UnityEngine;

public class GuestPageController : FrontlineUIController
{
	private Viewer<GuestPageData, GuestPageEvents> viewer;

	private void Start()
	{
		viewer = GetViewer<GuestPageViewer>();
		viewer.Draw(new GuestPageData()
		{
			DeviceId = SELVEVIK.Tools.Functions.StringToInt(SystemInfo.deviceUniqueIdentifier, true)
		});

		var events = viewer.GetEvents();
		events.OnJoinRemoteSupport += JoinRemoteSupport;
		events.OnJoinVirtualRoom += JoinVirtualRoom;
	}

	private void JoinRemoteSupport()
	{
		GetController<RemoteSupportPageController>().OpenJoinMeetingPanel(true);
	}

	private void JoinVirtualRoom()
	{
		GetController<VirtualRoomPageController>().OpenJoinMeetingPopup();
	}

	private void Update()
	{
	}
}
