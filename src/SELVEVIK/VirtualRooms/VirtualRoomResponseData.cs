/*
 * Room and procedure that getRoomData returns together for one room id.
 */
using SELVEVIK.Data;

namespace SELVEVIK.VirtualRooms
{
	using Procedure = SELVEVIK.Data.Procedure;

	public class VirtualRoomResponseData
	{
		public VirtualRoomData room;
		public Procedure procedure;
	}
}
