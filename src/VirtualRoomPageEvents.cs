/*
 * Callbacks for the virtual room page: a chosen twin's identifier, joining a room and creating a
 * meeting.
 */
using System;

public class VirtualRoomPageEvents
{
	public Action<string> OnDigitalTwinChosen;
	public Action OnJoinRoomClicked;
	public Action OnCreateNewMeeting;
}
