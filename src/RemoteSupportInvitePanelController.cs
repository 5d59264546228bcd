/*
 * Connects a user-invite panel to the remote support meeting manager. At Start it subscribes to
 * the call start and end events. When a user list is assigned, it gives the list the manager's
 * call and invitation actions and feeds the search field's changes into the list's search. A call
 * start clears both fields and limits the device number to integers of up to nine characters, and
 * a call end empties the shared participant list. OnDestroy drops the subscriptions.
 */
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
public class RemoteSupportInvitePanelController : MonoBehaviour
{
    [SerializeField] public RemoteSupportUsersRecycledList usersList;
    [SerializeField] private FrontlineInputField searchUsersInputField;
    [SerializeField] private FrontlineInputField deviceNumberInputField;

    [Header("Scriptable Data")]
    [SerializeField] private ScriptableVariable<List<Participant>> participantsList;
    [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;
    [SerializeField] private ScriptableEventListener startRemoteSupportCallEvent;
    private SupportARMeetingManager manager => SupportARMeetingManager.Instance;
    const int MAX_PARTICIPANTS = 30;  
    void Start()
    {
        endRemoteSupportCallEvent += OnEndMeeting;     
        startRemoteSupportCallEvent += Reset;
        Init();
    }

    void OnDestroy()
    {
        endRemoteSupportCallEvent -= OnEndMeeting;
        startRemoteSupportCallEvent -= Reset;
        if (usersList && manager) manager.OnParticipantSlotEndDialing -= usersList.OnStopDialing;
    }

    void Init()
    {
        if (!usersList) return;
        usersList.showEmailInvitationButton = true;
        // This is a plain assignment, so it replaces any call handler the list already had, unlike
        // the += subscriptions around it.
        usersList.OnCallUser = manager.CallUser;
        usersList.OnSendUserEmail += manager.SendInvitationLink;
        searchUsersInputField.onValueChanged += usersList.Search;
        // Removed in OnDestroy, so the manager keeps no reference to this panel after it is
        // destroyed.
        manager.OnParticipantSlotEndDialing += usersList.OnStopDialing;

    }
    void Reset()
    {       
        deviceNumberInputField.contentType = TMP_InputField.ContentType.IntegerNumber;
        deviceNumberInputField.characterLimit = 9;
        deviceNumberInputField.text = "";
        searchUsersInputField.text = "";
    }

    void OnEndMeeting()
    {
        // The list is emptied in place rather than replaced, and then Notify announces the change
        // to listeners.
        participantsList.Value.Clear();
        participantsList.Notify();
    }
}
