/*
 * Pairs a room identifier with its password; holds fields only.
 */
namespace SELVEVIK.VirtualRooms
{
	public class VirtualRoomGetData
	{
        public string RoomIdentifier;
        public string Password;
	}
}
