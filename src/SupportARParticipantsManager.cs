/*
 * Polls the support-room ping endpoint for the active call and rebuilds a shared participant list
 * from each reply, keeping local entries still dialing, dropping timed-out ones and putting hosts
 * first. Polling runs as a coroutine on the MonoBehaviour passed to the constructor and restarts
 * whenever ConferenceApp reports a joined user. Each ping echoes the last transcription token
 * received and raises OnTranscriptionTokenChanged with the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using UnityEngine;

[Serializable]
public class ParticipantData
{
    public string roomIdentifier;
    public string password;
    public string deviceId;

    /// <summary>
    /// Filled only for guest logins; RequestList sends an empty string otherwise.
    /// </summary>
    public string guestName;
    public string deviceType;

    public string transcriptionToken;
}

/// <summary>
/// Ping reply: participants keyed by device ID, which PopulateParticipantsDictionary copies into
/// each DeviceID, plus the next transcription token.
/// </summary>
public class RemoteSupportPingData
{
    public Dictionary<string, Participant> participantsMap;
    public string newTranscriptionToken;
}

[Serializable]
public class SupportARParticipantsManager
{
    [SerializeField] ScriptableVariable<List<Participant>> participantsList;
    float webPostSecondsIntervals;
    public Action onParticipantsChanged;

    public List<string> devicesIds = new List<string>();
    /// <summary>
    /// (DeviceID, Email) pairs used to skip duplicates in AddParticipant and to gate
    /// RemoveParticipant; polling only adds to it.
    /// </summary>
    HashSet<(string, string)> participantsKeys = new HashSet<(string, string)>();

    Coroutine requestPaticipantsCoroutine;
    Action cleanupCalls;
    /// <summary>
    /// Starts true, is false while a ping is outstanding, and is set back to true by either
    /// callback.
    /// </summary>
    public bool IsListLoaded { get; private set; } = true;
    private string transcriptionToken = "";

    public event Action<string> OnTranscriptionTokenChanged;

    bool ParticipantExists(Participant participant)
        => participantsKeys != null && participantsKeys.Contains((participant.DeviceID, participant.Email));

    public SupportARParticipantsManager(MonoBehaviour manager, float webPostSecondsIntervals, ScriptableVariable<List<Participant>> participantsList)
    {
        this.participantsList = participantsList;
        this.participantsList.Value.Clear();
        this.webPostSecondsIntervals = webPostSecondsIntervals;

        // Restarting rather than adding a coroutine keeps one polling loop; a join triggers a ping
        // 0.5 s later and resets the interval.
        void CallAnotherRequest()
        {
            if(requestPaticipantsCoroutine != null)
                manager.StopCoroutine(requestPaticipantsCoroutine);
            requestPaticipantsCoroutine = manager.StartCoroutine(RequestParticipants());
        }
        ConferenceApp.Instance.OnUserJoined.AddListener(CallAnotherRequest);
        void RemoveListenerFunc() => ConferenceApp.Instance.OnUserJoined.RemoveListener(CallAnotherRequest);
        // ClearEvents runs this to detach the join listener; it does not stop the coroutine.
        cleanupCalls += RemoveListenerFunc;

        requestPaticipantsCoroutine = manager.StartCoroutine(RequestParticipants());
    }

    IEnumerator RequestParticipants()
    {
        // First ping 0.5 s after start, then one every webPostSecondsIntervals seconds until the
        // coroutine is stopped.
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            RequestList();
            yield return new WaitForSeconds(webPostSecondsIntervals);
        }

    }

    void RequestList()
    {
        IsListLoaded = false;
        GenericNetwork<RemoteSupportPingData>.Post((data) =>
           {
               PopulateParticipantsDictionary(data.participantsMap);
               // Stored so the next ping sends it back in ParticipantData.transcriptionToken.
               transcriptionToken = data.newTranscriptionToken;
               OnTranscriptionTokenChanged?.Invoke(data.newTranscriptionToken);
           }
           , (responce) =>
           {
               IsListLoaded = true;
           }
        , "room-management/support-room/ping", new ParticipantData
        {
            roomIdentifier = RemoteConnectionManager.Instance.ActiveCallRoom.RoomIdentifier,
            password = RemoteConnectionManager.Instance.ActiveCallRoom.Password,
            deviceId = ApplicationConfig.DeviceId,

            guestName = ApplicationConfig.IsLoggedAsGuest ? ApplicationConfig.ActiveUser.Name : "",
            deviceType = Participant.GetDeviceType(),
            transcriptionToken = transcriptionToken
        });
    }

    void PopulateParticipantsDictionary(Dictionary<string, Participant> dict)
    {
        devicesIds = new List<string>();
        // Local entries still dialing survive each refresh; everything else is replaced by the
        // server's view.
        participantsList.Value = participantsList.Value.Where(p => p.IsDialing).ToList();
        Participant self = null;
        // OrderBy on !IsHost sorts false before true, so hosts are added first.
        foreach (var entry in dict.OrderBy(p => !p.Value.IsHost))
        {
            var key = entry.Key;
            var participant = entry.Value;
            dict[key].DeviceID = key;
            if (IsTimeOut(participant)) continue;
            if (participant.Email == ApplicationConfig.ActiveUser.Email) self = participant;

            participantsKeys.Add((key, participant.Email));
            devicesIds.Add(key);
            participantsList.Value.Add(participant);
        }

        // Only promotes: a server reply never clears the local host flag.
        if (self != null && self.IsHost && !RemoteConnectionManager.Instance.IsHost)
        {
			RemoteConnectionManager.Instance.IsHost = true;
        }
        participantsList.Notify();
        IsListLoaded = true;
    }

    bool IsTimeOut(Participant participant)
    {
        // With the default 15 s interval, an entry whose last ping is over 22.5 s old counts as
        // timed out.
        var visitedThreshhold = 1.5f * webPostSecondsIntervals;
        var timeSinceLastVisit = DateTime.UtcNow.Subtract(participant.LastPingDate).TotalSeconds;
        return timeSinceLastVisit > visitedThreshhold;
    }

    public List<string> ParticipantsDevicesID() => devicesIds;

    public bool IsHost() => RemoteConnectionManager.Instance.IsHost;

    public void AddParticipant(Participant participant)
    {
        if (!ParticipantExists(participant))
        {
            participantsKeys.Add((participant.DeviceID, participant.Email));
            participantsList.Value.Add(participant);
            participantsList.Notify();
            onParticipantsChanged?.Invoke();
        }
    }
    public void RemoveParticipant(Participant participant)
    {
        if (ParticipantExists(participant))
        {
            participantsKeys.Remove((participant.DeviceID, participant.Email));
            // List.Remove drops the first element equal to the argument, so the same instance, or
            // one Participant treats as equal, must be passed.
            participantsList.Value.Remove(participant);
            participantsList.Notify();
            onParticipantsChanged?.Invoke();
        }
    }

    public void ClearEvents()
    {
        cleanupCalls?.Invoke();
    }
}
