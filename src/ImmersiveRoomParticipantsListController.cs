/*
 * Tracks who is in the current immersive room and handles admission requests when the local user
 * is host. Joins and admission requests are stored in a dictionary keyed by device guid plus user
 * id. They are also added to a shared participant list, which is notified after each change. The
 * local user is added to the list only, so it is never deduplicated or timed out. Every 30
 * seconds, remote entries whose last ping is more than 30 seconds old are removed. Approve and
 * deny clicks, from the list or from a toast, drop the waiting entry and raise the matching
 * outgoing event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using MaterialUI;
using UnityEngine;
using static SELVEVIK.FunctionalPatterns.Option;
using static SELVEVIK.FunctionalPatterns.CollectionsOperations;

public partial class ImmersiveRoomParticipantsListController : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> supportRemoveParticipants;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<AppUserShort> onUserJoinImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener<AppUserShort> onUserLeaveImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener<AppUserShort> onImmersiveRoomHeartBeatEvent;
    [SerializeField] private ScriptableEventListener<AppUserShort> admissionRequestedEvent;
    [SerializeField] private ScriptableEventListener<Participant> onParticipantApproveAdmissionClickedEvent;
    [SerializeField] private ScriptableEventListener<Participant> onParticipantDenyAdmissionClickedEvent;
    [SerializeField] private ScriptableEventInvoker<AppUserShort> approvedAdmissionRequestEvent;
    [SerializeField] private ScriptableEventInvoker<AppUserShort> deniedAdmissionRequestEvent;
    
    /// <summary>
    /// Holds only remote users. Its entries must stay in step with participantsList, which
    /// RemoveUser and the join handler both keep.
    /// </summary>
    private readonly Dictionary<string, Participant> participantsDictionary = new Dictionary<string, Participant>();

    private void Awake()
    {
        // The shared list may outlive this object, so it is emptied both here and in OnDestroy.
        participantsList.Value.Clear();
        onUserJoinImmersiveRoomEvent += OnUserJoinImmersiveRoomEventHandler;
        onUserLeaveImmersiveRoomEvent += OnUserLeaveImmersiveRoom;
        onImmersiveRoomHeartBeatEvent += OnImmersiveRoomHeartBeat;
        admissionRequestedEvent += OnAdmissionRequested;
        onParticipantApproveAdmissionClickedEvent += OnApproveAdmissionClicked;
        onParticipantDenyAdmissionClickedEvent += OnDenyAdmissionClicked;
        // Removing participants is enabled from the host flag as it stands at Awake. Later changes
        // to the host flag are not followed.
        supportRemoveParticipants.Value = isHostInImmersiveRoom.Value;
    }

    private void OnDestroy()
    {
        onUserJoinImmersiveRoomEvent -= OnUserJoinImmersiveRoomEventHandler;
        onUserLeaveImmersiveRoomEvent -= OnUserLeaveImmersiveRoom;
        onImmersiveRoomHeartBeatEvent -= OnImmersiveRoomHeartBeat;
        admissionRequestedEvent -= OnAdmissionRequested;
        onParticipantApproveAdmissionClickedEvent -= OnApproveAdmissionClicked;
        onParticipantDenyAdmissionClickedEvent -= OnDenyAdmissionClicked;
        participantsList.Value.Clear();
    }

    private void OnApproveAdmissionClicked(Participant participant)
    {
        // The waiting entry goes through the same leave handler used for departures before the
        // decision is announced. Without that, the user would still be listed as waiting.
        var user = (AppUserShort)participant;
        OnUserLeaveImmersiveRoom(user);
        approvedAdmissionRequestEvent.Invoke(user);
    }

    private void OnDenyAdmissionClicked(Participant participant)
    {
        var user = (AppUserShort)participant;
        OnUserLeaveImmersiveRoom(user);
        deniedAdmissionRequestEvent.Invoke(user);
    }

    private void OnAdmissionRequested(AppUserShort user)
    {
        // Non-hosts ignore admission requests entirely.
        if (!isHostInImmersiveRoom.Value) return;

        var key = GetUserKey(user);

        // A user who is already known only has their ping refreshed and is marked waiting, with no
        // toast. An unknown user is added as waiting, and a toast is shown.
        participantsDictionary.LookUp(key).Match(
            MarkParticipantAsWaitingForApproval,
            AddWaitingForApprovalParticipant(user, key));
    }

    /// <summary>
    /// Returned as an Action so that the add and the toast run only on the not-found branch of the
    /// lookup.
    /// </summary>
    private Action AddWaitingForApprovalParticipant(AppUserShort user, string key)
    {
        return () =>
        {
            OnUserJoinImmersiveRoomEventHandler(user, true);
            ShowApprovalToast(user);
        };
    }

    private void ShowApprovalToast(AppUserShort user)
    {
        // The link colours come from the current theme's Valid and Invalid palette entries, turned
        // into RGB hex for the rich-text tags.
        string approveColor = ColorUtility.ToHtmlStringRGB(UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Valid).Normal.Color);
        string rejectColor = ColorUtility.ToHtmlStringRGB(UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Invalid).Normal.Color);
        ToastManager.Show($"{user.Name} is requesting admission to the room " +
                          $"<link=approveUser><#{approveColor}>Approve</color></link> " +
                          $"<link=denyUser><#{rejectColor}>Deny</color></link>",
                          data =>
                          {
                              // The link id clicked in the toast arrives as Item1. Only
                              // approveUser and denyUser are acted on, and any other id is
                              // ignored.
                              switch ( data.Item1 )
                              {
                                  case "approveUser": OnApproveAdmissionClicked((Participant)user); break;
                                  case "denyUser": OnDenyAdmissionClicked((Participant)user); break;
                              }
                          },
                          duration: 5,
                          null,
                          ( "approveUser", "" ),
                          ( "denyUser", "" ));

    }

    private void MarkParticipantAsWaitingForApproval(Participant participant)
    {
        // Refreshing the ping keeps a re-requesting user from being timed out by the connectivity
        // check.
        participant.LastPingDate = DateTime.Now;
        participant.IsWaitingForApproval = true;
        participantsList.Notify();
    }

    private IEnumerator Start()
    {
        // Waits one frame. The local user is therefore added after Awake has cleared the list, and
        // the first connectivity check runs 30 seconds after that.
        yield return null;
        InvokeRepeating(nameof(CheckParticipantsConnectivity), 30, 30);
        HandleLocalUser();
    }

    private void HandleLocalUser()
    {
        var local = (Participant)activeUser.Value;
        // The local user is host when their id equals the room owner's id. The local entry is not
        // put in the dictionary, so the timeout never removes it.
        local.IsHost = activeUser.Value.id == currentImmersiveRoomProperties.Value.Owner.id;
        participantsList.Value.Add(local);
        participantsList.Notify();
    }

    private void RemoveUser(string key, Participant participant)
    {
        participantsList.Value.Remove(participant);
        participantsDictionary.Remove(key);
        participantsList.Notify();
    }

    private void OnUserJoinImmersiveRoomEventHandler(AppUserShort user) => OnUserJoinImmersiveRoomEventHandler(user, false);


    private void OnUserJoinImmersiveRoomEventHandler(AppUserShort user, bool isWaitingForApproval)
    {
        // An already-known key is ignored, so repeated join events for the same device do nothing.
        // The same user on two devices gets two entries, because the device guid is part of the
        // key.
        Some(user).Do(u =>
        {
            var userKey = GetUserKey(u);

            if (participantsDictionary.ContainsKey(userKey)) return;

            var participant = (Participant)u;
            participant.LastPingDate = DateTime.Now;
            participant.IsHost = currentImmersiveRoomProperties.Value.Owner.id == u.id;
            participant.IsWaitingForApproval = isWaitingForApproval;
            participantsDictionary[userKey] = participant;
            participantsList.Value.Add(participant);
            participantsList.Notify();
        });
    }

    private void CheckParticipantsConnectivity()
    {
        // The keys are copied first, because RemoveUser changes the dictionary inside the loop.
        // The limit is inclusive: an entry pinged exactly 30 seconds ago stays, and one pinged 31
        // seconds ago is removed.
        foreach ( var key in participantsDictionary.Keys.ToList() )
        {
            if ( DateTime.Now - participantsDictionary[key].LastPingDate <= TimeSpan.FromSeconds(30) ) continue;
            RemoveUser(key, participantsDictionary[key]);
        }
    }

    /// <summary>
    /// Plain concatenation with no separator. For example, device guid "A" and id "7" give "A7".
    /// </summary>
    private string GetUserKey(AppUserShort user) => user.DeviceGuid + user.id;
}
