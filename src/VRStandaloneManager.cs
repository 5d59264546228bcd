/*
 * Holds state and scene references for a standalone VR mode: a saved position and rotation,
 * scriptable flags for an immersive room and a digital twin, environment options with an active
 * index, passthrough buttons, a mode flag, an event and a hand-menu service.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.APP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VRStandaloneManager : MonoBehaviour
{
    public Vector3 LastPos;
    public Quaternion LastRot;

    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;

    public GameObject[] EnvOptions;
    public int ActiveEnv;
    public GameObject SceneEnvRef;

    //15.06 T2-340
    public GameObject[] VRPassthroughButtons;
    public bool IsIn3dMode;
    public UnityEvent OnVRStandalone;
    public XRHandMenuService XRHandMenuService;
}
