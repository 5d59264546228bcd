/*
 * Runs the join-meeting popup, where typing a nine-character meeting ID joins at once. The first
 * lookup sends an empty password and either joins the returned room or, on one status, switches to
 * a password layout. The password path retries with the typed password and closes the popup on
 * success. Other failure statuses show toasts. A scriptable event opens the panel and is
 * unsubscribed on destroy.
 */
using BestHTTP;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class JoinMeetingPanel : MonoBehaviour
{

    [Header("UI Elements")]
    [SerializeField] private GameObject panelHolder = null;
    [SerializeField] private GameObject closerHolder = null;
    [SerializeField] private FrontlineButton JoinMeetingButton = null;  
    [SerializeField] private FrontlineButton JoinMeetingWithPasswordButton = null;  
    [SerializeField] private FrontlineButton closePopupButton = null;
    [SerializeField] private FrontlineInputField meetingIdInputField = null;   
    [SerializeField] private FrontlineInputField meetingPasswordInputField = null;   

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener openJoinCallPopupEvent = null;

    void Awake()
    {
        JoinMeetingButton.clicked += JoinMeeting;
        JoinMeetingWithPasswordButton.clicked += JoinMeetingWithPassword;
        meetingPasswordInputField.onValueChanged += OnInputFieldValueChanged;
        meetingIdInputField.onValueChanged += OnInputFieldValueChanged;
        closePopupButton.clicked += ClosePanel;
        // Nine matches the length checks in the value-changed handler, which joins when a field's
        // text reaches it.
        meetingIdInputField.characterLimit = 9;
        InitEvents();
    }

    private void InitEvents()
    {
        openJoinCallPopupEvent += OpenPanel;
    }

    private void OnDestroy()
    {
        openJoinCallPopupEvent -= OpenPanel;
    }

    private void OnInputFieldValueChanged(string obj)
    {
        // Both fields share this handler, so both buttons are refreshed whichever field changed;
        // the password button needs at least two characters.
        JoinMeetingButton.interactable = meetingIdInputField.text.Length >= 9;
        JoinMeetingWithPasswordButton.interactable = meetingPasswordInputField.text.Length > 1;
        // Reaching nine characters joins without the button being pressed.
        if(obj.Length == 9)
        {
            JoinMeeting();
        }
    }

    void Draw(bool isPasswordLayout)
    {
        // The two layouts are exclusive: the password field and its button replace the ID field
        // and the join button.
        meetingPasswordInputField.gameObject.SetActive(isPasswordLayout);
        meetingIdInputField.gameObject.SetActive(!isPasswordLayout);
        JoinMeetingButton.gameObject.SetActive(!isPasswordLayout);
        JoinMeetingWithPasswordButton.gameObject.SetActive(isPasswordLayout);
    }

    public void OpenPanel()
    {
        Draw(false);
        panelHolder.gameObject.SetActive(true);
        closerHolder.gameObject.SetActive(true);
        // Both fields are cleared on every open, so each attempt starts from the ID layout with
        // empty inputs.
        meetingIdInputField.text = "";
        meetingPasswordInputField.text = "";
    }

    private void ClosePanel()
    {
        panelHolder.gameObject.SetActive(false);
        closerHolder.gameObject.SetActive(false);
    }

    public void JoinMeeting()
    {
        // An empty password is sent first; whether the room needs one is learned from the failure
        // status.
        SupportRoomNetworkManager.GetRoom(meetingIdInputField.text, "")
                .Then((data) => {
                    RemoteConnectionManager.Instance.JoinRoom(data.room);
                }).Fail((e) => {
                    // The failure is cast to an HTTP response to read its status code.
                    switch ((e as HTTPResponse).StatusCode)
                    {
                        case 532:
                            MaterialUI.ToastManager.Show("Meeting not found or host is offline.");
                            break;
                        case 533: // password needed
                            Draw(true);
                            break;
                        case 413:
                            MaterialUI.ToastManager.Show("The meeting is full");
                            break;
                        // For any other status, the socket manager's connection state chooses
                        // between a no-connection toast and a no-such-meeting toast; with no
                        // socket manager instance it reports no such meeting.
                        default:
                            // No connection
                            if (SocketNetworkManager.Instance && !SocketNetworkManager.Instance.isConnected)
                            {
                                MaterialUI.ToastManager.Show("No connection to server");
                            }
                            else
                            {
                                MaterialUI.ToastManager.Show("No such meeting");
                            }
                            break;
                     }
                });
    }

    public void JoinMeetingWithPassword()
    {
        SupportRoomNetworkManager.GetRoom(
                meetingIdInputField.text,
                meetingPasswordInputField.text
                )
                .Then((data) => {
                    // The typed password is written onto the room before joining, then the field
                    // is cleared and the popup closed; the ID-only path leaves the popup open.
                    data.room.Password = meetingPasswordInputField.text;
                    RemoteConnectionManager.Instance.JoinRoom(data.room);
                    meetingPasswordInputField.text = "";
                    ClosePanel();
                }).Fail((e) => {
                    HTTPResponse response = (e as HTTPResponse);
                    // Only these three statuses get a toast; any other failure shows nothing.
                    if(response.StatusCode == 532)
                    {
                        MaterialUI.ToastManager.Show("Meeting doesn't exist. Check the meeting ID and try again.");
                    }
                    else if(response.StatusCode == 533)
                    {
                        MaterialUI.ToastManager.Show("Password Mismatch");
                    }
                    else if(response.StatusCode == 413)
                    {
                        MaterialUI.ToastManager.Show("The meeting is full");
                    }
                });
    }
}
