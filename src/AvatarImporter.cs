/*
 * Loads an avatar from a URL with a new AvatarLoader on each call, returns the load's coroutine,
 * and passes the loaded GameObject on through OnAvatarLoaded.
 */
using System;
using Wolf3D.ReadyPlayerMe.AvatarSDK;
using UnityEngine;

public class AvatarImporter : MonoBehaviour
{
    public event Action<GameObject> OnAvatarLoaded;

    public Coroutine LoadAvatar(string avatarUrl)
    {
        AvatarLoader avatarLoader = new AvatarLoader();
        return avatarLoader.LoadAvatar(avatarUrl, AvatarLoadedCallback);
    }

    private void AvatarLoadedCallback(GameObject avatar)
    {
        Debug.Log("Avatar Loaded!");
        OnAvatarLoaded?.Invoke(avatar);
    }
}
