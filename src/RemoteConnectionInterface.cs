/*
 * Relays room, mute, audio-message and support-menu requests to whatever code subscribes to its
 * static events. Each method first checks for a subscriber, except the two static menu methods. It
 * then queues the event on the current dispatcher with BeginInvoke, so handlers run when the
 * dispatcher processes its queue rather than inside the caller. Instance holds the first component
 * that reaches Start, and later duplicates remove themselves. Execution order -100 makes its Start
 * run before scripts that keep the default order.
 */
using System;
using UnityEngine;

[DefaultExecutionOrder(-100)]
public class RemoteConnectionInterface : MonoBehaviour
{
    public delegate void JoinRoomDelegate(string room);

    public delegate void LeaveRoomDelegate();

    public delegate void OnMuteStateChangedDelegate(bool state);

    public delegate void SetMuteStateDelegate(bool state);

    public delegate void SendRoomMsgDelegate(byte[] msg, bool reliable = true);

    public static RemoteConnectionInterface Instance;
    public static event JoinRoomDelegate JoinRoomEvent;
    public static event LeaveRoomDelegate LeaveRoomEvent;
    public static event OnMuteStateChangedDelegate OnMuteStateChangedEvent;
    public static event SetMuteStateDelegate SetMuteStateEvent;
    public static event SendRoomMsgDelegate SendAudioMessage;

    public static event Action openRemoteSupportMenu;
    public static event Action closeRemoteSupportMenu;

    private void Start()
    {
        // Destroy(this) removes only this component; its GameObject stays.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    private void OnDestroy()
    {
        // Instance is cleared only when it points at this component, so a destroyed duplicate
        // cannot wipe out the live one.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void JoinRoom(string r)
    {
        if (JoinRoomEvent != null)
        {
            // The room name is captured by the lambda and passed on when the queued action runs.
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                JoinRoomEvent(r);
            });
        }
    }

    public void SendByteMsg(byte[] msg, bool reliable = true)
    {
        // Empty messages are dropped without queuing anything; the reliable flag is forwarded
        // unchanged.
        if (SendAudioMessage != null && msg.Length != 0)
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                SendAudioMessage(msg, reliable);
            });
        }
    }

    public void LeaveRoom()
    {
        if (LeaveRoomEvent != null)
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                LeaveRoomEvent();
            });
        }
    }

    public void OnMuteStateChanged(bool isMute)
    {
        if (OnMuteStateChangedEvent != null)
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                OnMuteStateChangedEvent(isMute);
            });
        }
    }

    public void SetMuteState(bool isMute)
    {
        if (SetMuteStateEvent != null)
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
            {
                SetMuteStateEvent(isMute);
            });
        }
    }

    /// <summary>
    /// Queues even when nobody is subscribed; the null-conditional invoke then does nothing when
    /// the action runs.
    /// </summary>
    public static void OpenRemoteSupportMenu()
    {
        SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
        {
            openRemoteSupportMenu?.Invoke();
        });
    }
    
    public static void CloseRemoteSupportMenu()
    {
        SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
        {
            closeRemoteSupportMenu?.Invoke();
        });
    }
}
