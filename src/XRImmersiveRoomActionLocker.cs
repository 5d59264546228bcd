/*
 * Replaces an action panel with a locked placeholder while the immersive room is open and the host
 * is not inside it. The state is computed at Start and again whenever either variable changes.
 */
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using UnityEngine;

public class XRImmersiveRoomActionLocker : MonoBehaviour
{
    [SerializeField] private GameObject actionHolder;
    [SerializeField] private GameObject actionLocker;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;

    private void Start()
    {
        CheckLockState();
        isHostInImmersiveRoom.Connect(this, CheckLockState);
        isImmersiveRoomOpen.Connect(this, CheckLockState);
    }

    private void CheckLockState(bool state = false)
    {
        // The incoming bool is ignored and both variables are read again, so an open room with the
        // host absent locks the actions and any other case unlocks them.
        LockActions(isImmersiveRoomOpen.Value && !isHostInImmersiveRoom.Value);
    }

    private void LockActions(bool isLocked)
    {
        actionHolder.SetActive(!isLocked);
        actionLocker.SetActive(isLocked);
    }

}
