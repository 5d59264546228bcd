/*
 * Unity component that holds a device category and an interaction point transform.
 */
using UnityEngine;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualDevice : MonoBehaviour
    {
        public enum DeviceType { MOBILE, AR_HEADSET, VR_HEADSET };
        DeviceType deviceType;
        Transform interactionPoint;
    }
}
