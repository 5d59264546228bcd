/*
 * Values for one top bar draw; a null ShowSearch leaves the search field as it is.
 */
using UnityEngine;

public class TopBarData
{
    public string workspace;
    public bool ForceAccountSettingsToggleOff, ForceNotificationsToggleOff, ForceOptionsToggleOff;
    public int UnreadNotificationsCount;
    public bool? ShowSearch;
    public string CurrentSearch;

}
