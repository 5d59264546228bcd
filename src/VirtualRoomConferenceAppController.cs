/*
 * Bridges room join and leave events from RemoteConnectionInterface to the shared ConferenceApp,
 * tracking whether this client is in a meeting and whether it hosts it. Setup must run before the
 * events fire, since it fetches the ConferenceApp instance and subscribes; OnDestroy unsubscribes.
 * Both handlers do nothing while a RemoteConnectionManager instance exists.
 */
using SELVEVIK.VirtualRooms;
using UnityEngine;

public class VirtualRoomConferenceAppController : MonoBehaviour
{
    private ConferenceApp globalConferenceApp;

    public bool IsInMeeting;
    public bool IsHost;

    private void Start()
    {
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }

    public void Setup()
    {
        if (globalConferenceApp == null)
        {
            globalConferenceApp = ConferenceApp.Instance;
        }
        // Handlers are removed before being added, so calling Setup again does not add them twice.
        UnregisterEvents();
        RegisterEvents();
    }

    private void RegisterEvents()
    {
        RemoteConnectionInterface.JoinRoomEvent += JoinRoom;
        RemoteConnectionInterface.LeaveRoomEvent += EndCall;
    }

    private void UnregisterEvents()
    {
        RemoteConnectionInterface.JoinRoomEvent -= JoinRoom;
        RemoteConnectionInterface.LeaveRoomEvent -= EndCall;
    }

    /// <summary>
    /// The join runs through the dispatcher. An existing meeting is shut down before the new room
    /// is joined, and the host flag is copied from VirtualRoomManager afterwards.
    /// </summary>
    public void JoinRoom(string room)
    {
        if (RemoteConnectionManager.HasInstance)
            return;

        SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
        {
            if (IsInMeeting)
            {
                globalConferenceApp.ShutdownButtonPressed();
            }
            globalConferenceApp.Join(room);
            IsInMeeting = true;
            IsHost = VirtualRoomManager.Instance.isHost;
        });
    }
    /// <summary>
    /// Runs directly instead of through the dispatcher, and mutes before shutting the call down.
    /// </summary>
    public void EndCall()
    {
        if (RemoteConnectionManager.HasInstance)
            return;

        IsInMeeting = false;
        globalConferenceApp.SetMute(true);
        globalConferenceApp.ShutdownButtonPressed();
        IsHost = false;
    }
}
