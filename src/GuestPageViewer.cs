/*
 * Shows the guest landing page: Draw formats the device ID on its button, and InitEvents forwards
 * the three button clicks to GuestPageEvents.
 */
using TMPro;
using SELVEVIK.Static;
using Siccity.GLTFUtility;
using UnityEngine.UI;
using UnityEngine;
using Microsoft.MixedReality.Toolkit;

public class GuestPageData
{
    public string DeviceId;
}

public class GuestPageEvents
{
    public System.Action OnJoinRemoteSupport;
    public System.Action OnJoinVirtualRoom;
    public System.Action<string> OnMyDeviceIdClicked;
}

public class GuestPageViewer : Viewer<GuestPageData, GuestPageEvents>
{
    [SerializeField] private FrontlineButton deviceIdButton;
    [SerializeField] private FrontlineButton joinRemoteSupportButton;
    [SerializeField] private FrontlineButton joinVirtualRoomButton;

    private GuestPageData myData;

    public override void Draw(GuestPageData data)
    {
        myData = data;
        // Splits the ID into three groups of three, e.g. "123456789" becomes "123 456 789";
        // characters after the ninth are not shown, and an ID shorter than nine characters makes
        // Substring throw.
        deviceIdButton.textRef.text = $"{data.DeviceId.Substring(0, 3)} {data.DeviceId.Substring(3, 3)} {data.DeviceId.Substring(6, 3)}";
    }

    protected override void InitEvents()
    {
        events = new GuestPageEvents();

        // Sends the unformatted ID stored by the last Draw.
        deviceIdButton.clicked += () => { events.OnMyDeviceIdClicked?.Invoke(myData.DeviceId); };

        joinRemoteSupportButton.clicked += () => { events.OnJoinRemoteSupport?.Invoke(); };
        joinVirtualRoomButton.clicked += () => { events.OnJoinVirtualRoom?.Invoke(); };
    }
}
