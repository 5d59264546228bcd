/*
 * Base for the permission groups: shortcuts to the room manager's synchronizer and its shared
 * MediaState, a check that is true when there is no running room or this client is a guest, and
 * the RoamFree flag.
 */
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.VirtualRooms;

public abstract class VTRDataPermisision
{
    protected VirtualRoomProcedureSynchronizer synchronizer => VirtualRoomManager.Instance.ProcedureSynchronizer;
    protected MediaState mediaState => synchronizer.MediaState;

    protected bool NoVTRManagerOrIsNotHost => VirtualRoomManager.Instance == null || VirtualRoomManager.IsVirtualRoomRunning() == false || VirtualRoomManager.Instance.isHost == false;
    protected bool RoamFree => VirtualRoomUIPermissions.Instance.RoamFree;
}
