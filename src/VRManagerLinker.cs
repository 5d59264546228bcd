/*
 * Holds an empty MonoBehaviour and one that, on Awake, passes its sibling ValveSystem to
 * VirtualRoomVRManager.
 */
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;


public class VRManagerLinker : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

}


public class VRManagerLinker_Valve : MonoBehaviour
{
    void Awake()
    {
        // Requires VirtualRoomVRManager.Instance to be set already. Objects without a ValveSystem
        // register nothing.
        ValveSystem valveSystem = GetComponent<ValveSystem>();
        if (valveSystem != null)
        {
            VirtualRoomVRManager.Instance.SetValveComponenet(valveSystem);
        }
    }
}
