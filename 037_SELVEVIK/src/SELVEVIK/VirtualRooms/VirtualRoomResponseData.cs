using ModernUI;
using ModernUI.Commands;
using SELVEVIK.Data;

namespace SELVEVIK.VirtualRooms
{
	/// <summary>
	/// Pairs a room with the procedure it runs.
	/// </summary>
	public class VirtualRoomResponseData
	{
		public VirtualRoomData room;
		public Procedure procedure;
	}
}
