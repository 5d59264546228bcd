/*
 * Looks up the UserAvatarManager on the same GameObject at Start and keeps it.
 */
using UnityEngine;
using SELVEVIK;

public class UserAvatarVRManager : MonoBehaviour
{
    private UserAvatarManager avatarManager;

    void Start()
    {
        avatarManager = GetComponent<UserAvatarManager>();
    }
}
