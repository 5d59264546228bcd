/*
 * Per-user action flags with no logic; every field starts false unless assigned.
 */
namespace SELVEVIK.VirtualRooms
{
	public class VirtualUserPermissions
	{
        public bool canPoint;
        public bool canExtract;
        public bool canHightlight;
        public bool canSlice;
        public bool canTalk;
		
	}
}
