using System;
using UnityEngine;

/// <summary>
/// What a user icon shows: the initials on a colour, or the avatar image at IconUrl, and an
/// optional online dot. ChangeUrlCallback gets the URL the image was finally loaded from.
/// </summary>
public class UserIconData
{
    public string UserId;
    public string Initials;
    public Color BackgroundColor;
    public string IconUrl;
    public bool IsGuest;
    public bool HasOnlineIndication;
    public bool IsOnline;
    public Color OnlineStatusColor;
    public Action<string> ChangeUrlCallback;
}
