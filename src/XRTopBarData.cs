using System;
using UnityEngine;

/// <summary>
/// Data that contains all the info needed to initialize an instance of the UI Prefab XRTopBar
/// </summary>
[System.Serializable]
public class XRTopBarData
{

    public string Title;

    public bool ShowPin;

    public bool ShowSettings;

    public bool ShowBack;

    public bool ShowClose;

    public bool ShowUserIcon;

    public bool ShowDeviceInfo;

    public bool ShowSearch;

    public bool ShowHome;

    /// <summary>
    /// Callbacks are plain delegates and may be null when the matching button is hidden.
    /// </summary>
    public Action OnReturnClicked;

    public Action OnCloseClicked;

    public Action<bool> OnHomeClicked;

    public Action<string> OnSearchSubmit;

    public XRTopBarData()
    {
    }
}
