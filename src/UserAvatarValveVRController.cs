/*
 * Component whose Awake and per-hand pointing setters all have empty bodies, so calling them does
 * nothing.
 */
using UnityEngine;

public class UserAvatarValveVRController : MonoBehaviour
{
    private void Awake()
    {
    }

    public void SetHandPointingState_LeftHand(bool state)
    {
    }

    public void SetHandPointingState_RightHand(bool state)
    {
    }
}
