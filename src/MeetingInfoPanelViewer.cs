/*
 * Shows the active support room's name, ID, password and deep link in a panel. It also lets the
 * user copy these values to the clipboard with a toast. Visibility follows the shared
 * isRemoteSupportInfoPanelOpen flag, and the fields refresh both when the room data changes and
 * whenever the panel opens. Every refresh also writes the room and the host flag into
 * ApplicationConfig.
 */
using TMPro;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Static;
using UnityEngine.UI;
using MaterialUI;


/// <summary>
/// Fill the fields in the meeting info panel
/// </summary>
public class MeetingInfoPanelViewer : MonoBehaviour
{
    [Header("UI Elements")] 
    [SerializeField] private GameObject panelHolder;
    [SerializeField] private FrontlineText meetingName, meetingID, meetingPassword, meetingLink;
    [SerializeField] private FrontlineButton copyLinkButton, copyMeetingIDButton, copyMeetingPasswordButton, closePanelButton;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<SupportRoomData> activeSupportRoomData;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportInfoPanelOpen;

    private void Awake()
    {
        SetMobileView();
        InitEvents();

        copyLinkButton.clicked += CopyToClipboard;
        copyMeetingIDButton.clicked += CopyMeetingID;
        copyMeetingPasswordButton.clicked += CopyMeetingPassword;
        closePanelButton.clicked += () => { isRemoteSupportInfoPanelOpen.Value = false; };

        // Subscriptions are made before this reset, so the handler is attached before the flag is
        // set to false at startup.
        isRemoteSupportInfoPanelOpen.Value = false;
    }

    private void InitEvents()
    {
        isRemoteSupportInfoPanelOpen.OnValueChanged += TogglePanelVisibility;
        activeSupportRoomData.OnValueChanged += UpdateInfo;
    }

    private void OnDestroy()
    {
        isRemoteSupportInfoPanelOpen.OnValueChanged -= TogglePanelVisibility;
        activeSupportRoomData.OnValueChanged -= UpdateInfo;
    }

    private void TogglePanelVisibility(bool state)
    {
        panelHolder.SetActive(state);
        if (state)
        {
            // Refreshes on open so changes made while the panel was hidden are shown.
            UpdateInfo(activeSupportRoomData.Value);
        }
    }

    private void UpdateInfo(SupportRoomData roomInfo)
    {
        // Runs on every refresh, so ApplicationConfig follows each room change even while the
        // panel is closed.
        UpdateSDK(roomInfo);
        meetingName.text = roomInfo.RoomName;
        meetingID.text = roomInfo.RoomIdentifier;
        meetingPassword.text = roomInfo.Password;
        meetingLink.text = roomInfo.GetRoomDeepLink();
    }

    private static void UpdateSDK(SupportRoomData roomInfo)
    {
        ApplicationConfig.activeSupportRoom = roomInfo;
        ApplicationConfig.isActiveSupportRoomHost = RemoteConnectionManager.Instance.IsHost;
    }

    private void CopyToClipboard()
    {
        // Copies the displayed text, which is the value from the last UpdateInfo.
        ClipboardExtension.CopyToClipboard(meetingLink.text);
        ToastManager.Show("Link Copied");
    }

    private void CopyMeetingID()
    {
        ClipboardExtension.CopyToClipboard(meetingID.text);
        ToastManager.Show("Meeting ID Copied");
    }

    private void CopyMeetingPassword()
    {
        ClipboardExtension.CopyToClipboard(meetingPassword.text);
        ToastManager.Show("Meeting Password Copied");
    }

    private void SetMobileView()
    {
        if (!ApplicationConfig.IsSmallMobile())
        {
            return;
        }

        var panelRect = panelHolder.GetComponent<RectTransform>();
        MainSceneLayoutController.ExpandRectTransform(panelRect);
        // Lifts the panel by 85 times the root canvas scale factor, for example 170 units at scale
        // factor 2.
        panelRect.position += 85 * panelRect.GetRootCanvas().scaleFactor * Vector3.up;
    }
}
