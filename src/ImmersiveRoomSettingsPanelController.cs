/*
 * Keeps a room-settings panel and one shared ImmersiveRoomProperties object in step through
 * scriptable variables. Awake subscribes a handler to each bound variable, and each handler copies
 * the new value into currentImmersiveRoomProperties.Value; OnDestroy removes the same
 * subscriptions. Opening the panel through the event goes in order: it may create a fresh room,
 * starts the project fetch and the environment load, copies the room back into the variables
 * without notification, then marks the panel open. Nearly every handler writes through
 * currentImmersiveRoomProperties.Value, so a room must be assigned whenever the bound variables
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MaterialUI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Frontline;
using Frontline.Data;
using Teldazo.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.KnowledgeBase;
using SELVEVIK.Data.Procedures;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine.UI;

public class ImmersiveRoomSettingsPanelController : MonoBehaviour
{
    [Header("Panel Data")]
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomSettingsPanelOpen;
    
    [Header("Room Data")]
    [SerializeField] private ScriptableVariable<List<string>> invitedUsers;
    [SerializeField] private ScriptableVariable<List<string>> environments;
    [SerializeField] private ScriptableVariable<string> selectedEnvironmentAddress;
    [SerializeField] private ScriptableVariable<KnowledgeBaseItemShortData> selectedDigitalTwin;
    [SerializeField] private ScriptableVariable<bool> isRoomPublic;
    [SerializeField] private ScriptableVariable<bool> isRoomRestrictedAccess;
    [SerializeField] private ScriptableVariable<int> requireAdmission;
    [SerializeField] private ScriptableVariable<string> roomName;
    [SerializeField] private ScriptableVariable<string> roomDescription;
    [SerializeField] private ScriptableVariable<string> roomPassword;
    [SerializeField] private ScriptableVariable<string> roomThumbnailPath;
    [SerializeField] private ScriptableVariable<DateTime> meetingStartDate;
    [SerializeField] private ScriptableVariable<DateTime> meetingEndDate;
    [SerializeField] private ScriptableVariable<string> roomLink;
    [SerializeField] private ScriptableVariable<string> applicationServerEndpoint;
    [SerializeField] private ScriptableVariable<List<ProjectShortData>> allProjectsShortData;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    [SerializeField] private ScriptableVariable<string> immersiveRoomThumbnailUrl;
    [SerializeField] private ScriptableVariable<string> immersiveRoomLocalThumbnailPath;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> isCreatingImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> roomHasEndDate;
    [SerializeField] private ScriptableVariable<EnvironmentThumbnailData> selectedEnvironmentData;
    [SerializeField] private ScriptableVariable<List<EnvironmentThumbnailData>> environmentThumbnails;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<Texture> roomThumbnail;
    
    [Header("Host Permissions Data")]
    [SerializeField] private ScriptableVariable<bool> isChatAllowed;
    [SerializeField] private ScriptableVariable<bool> isAddMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isEditMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isPointerAllowed;
    [SerializeField] private ScriptableVariable<bool> isInvitationsAllowed;
    [SerializeField] private ScriptableVariable<bool> isMicrophonesDisabled;
    [SerializeField] private ScriptableVariable<bool> isForceParticipantsView;
    
    [Header("Events")]
    [SerializeField] private ScriptableEventListener<bool> openImmersiveRoomSettingsPanelEvent;
    [SerializeField] private ScriptableEventInvoker<string> wrongImmersiveRoomNameEvent;
    [SerializeField] private ScriptableEventInvoker<string> wrongImmersiveRoomDescriptionEvent;
    [SerializeField] private ScriptableEventListener immersiveRoomRemoveThumbnailEvent;
    [SerializeField] private ImmersiveRoomNetworkService networkService;
    [SerializeField] private ScriptableEventListener<ImmersiveRoomPropertiesShortData> deleteImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener refreshWorkspaceDigitalTwinListEvent;
    /// <summary>
    /// Longest accepted room name; a 70-character name passes ValidateStringInput, a 71-character
    /// one fails.
    /// </summary>
    private const int NAME_MAX_LENGTH = 70;
    private const int DESCRIPTION_MAX_LENGTH = 1000;
    /// <summary>
    /// Set while a project request is in flight so that repeated refresh events start only one
    /// request at a time.
    /// </summary>
    bool isFetchingDigitalTwins = false;

    /// <summary>
    /// Mirrors Awake one for one, so a subscription added there needs its removal added here.
    /// </summary>
    private void OnDestroy()
    {
        invitedUsers.OnValueChanged -= OnInvitedUsersChanged;
        selectedEnvironmentAddress.OnValueChanged -= OnEnvironmentAddressChanged;
        selectedDigitalTwin.OnValueChanged -= OnDigitalTwinAddressChanged;
        isRoomPublic.OnValueChanged -= OnRoomPublicChanged;
        isRoomRestrictedAccess.OnValueChanged -= OnRoomRestrictedAccessChanged;
        requireAdmission.OnValueChanged -= OnRequireAdmissionChanged;
        roomName.OnValueChanged -= OnRoomNameChanged;
        roomDescription.OnValueChanged -= OnRoomDescriptionChanged;
        roomPassword.OnValueChanged -= OnRoomPasswordChanged;
        roomThumbnailPath.OnValueChanged -= OnRoomThumbnailUrlChanged;
        meetingStartDate.OnValueChanged -= OnMeetingStartDateChanged;
        meetingEndDate.OnValueChanged -= OnMeetingEndDateChanged;
        
        isChatAllowed.OnValueChanged -= OnChatAllowedChanged;
        isAddMediaAllowed.OnValueChanged -= OnAddMediaAllowedChanged;
        isEditMediaAllowed.OnValueChanged -= OnEditMediaAllowedChanged;
        isPointerAllowed.OnValueChanged -= OnPointerAllowedChanged;
        isInvitationsAllowed.OnValueChanged -= OnInvitationsAllowedChanged;
        isMicrophonesDisabled.OnValueChanged -= OnMicrophonesDisabledChanged;
        isForceParticipantsView.OnValueChanged -= OnForceParticipantsViewChanged;
        
        roomHasEndDate.OnValueChanged -= OnHasEndDateChanged;
        
        immersiveRoomThumbnailUrl.OnValueChanged -= OnThumbnailUrlChanged;
        deleteImmersiveRoomEvent -= ClearImmersiveRoomProperties;

        openImmersiveRoomSettingsPanelEvent -= TogglePanelVisibility;
        selectedEnvironmentData.OnValueChanged -= OnSelectedEnvironmentDataChanged;
        isImmersiveRoomOpen.OnValueChanged -= UpdateCurrentRoomData;
        refreshWorkspaceDigitalTwinListEvent -= GetAllDigitalTwins;
        immersiveRoomRemoveThumbnailEvent -= OnRemoveThumbnailEvent;

        // Empties the shared project list in place rather than replacing it, so any other holder
        // of that list also sees it empty.
        allProjectsShortData.Value.Clear();
    }

    private void Awake()
    {
        invitedUsers.OnValueChanged += OnInvitedUsersChanged;
        selectedEnvironmentAddress.OnValueChanged += OnEnvironmentAddressChanged;
        selectedDigitalTwin.OnValueChanged += OnDigitalTwinAddressChanged;
        isRoomPublic.OnValueChanged += OnRoomPublicChanged;
        isRoomRestrictedAccess.OnValueChanged += OnRoomRestrictedAccessChanged;
        requireAdmission.OnValueChanged += OnRequireAdmissionChanged;
        roomName.OnValueChanged += OnRoomNameChanged;
        roomDescription.OnValueChanged += OnRoomDescriptionChanged;
        roomPassword.OnValueChanged += OnRoomPasswordChanged;
        roomThumbnailPath.OnValueChanged += OnRoomThumbnailUrlChanged;
        meetingStartDate.OnValueChanged += OnMeetingStartDateChanged;
        meetingEndDate.OnValueChanged += OnMeetingEndDateChanged;

        isChatAllowed.OnValueChanged += OnChatAllowedChanged;
        isAddMediaAllowed.OnValueChanged += OnAddMediaAllowedChanged;
        isEditMediaAllowed.OnValueChanged += OnEditMediaAllowedChanged;
        isPointerAllowed.OnValueChanged += OnPointerAllowedChanged;
        isInvitationsAllowed.OnValueChanged += OnInvitationsAllowedChanged;
        isMicrophonesDisabled.OnValueChanged += OnMicrophonesDisabledChanged;
        isForceParticipantsView.OnValueChanged += OnForceParticipantsViewChanged;
        
        roomHasEndDate.OnValueChanged += OnHasEndDateChanged;
        immersiveRoomThumbnailUrl.OnValueChanged += OnThumbnailUrlChanged;
        deleteImmersiveRoomEvent += ClearImmersiveRoomProperties;

        openImmersiveRoomSettingsPanelEvent += TogglePanelVisibility;
        selectedEnvironmentData.OnValueChanged += OnSelectedEnvironmentDataChanged;
        isImmersiveRoomOpen.OnValueChanged += UpdateCurrentRoomData;
        refreshWorkspaceDigitalTwinListEvent += GetAllDigitalTwins;
        immersiveRoomRemoveThumbnailEvent += OnRemoveThumbnailEvent;
    }

    /// <summary>
    /// Swaps the room thumbnail for the chosen environment's image unless the room already uses a
    /// custom one. For example, an empty thumbnail URL, or one equal to some environment's
    /// ImageUrl, is replaced, while a URL that matches no environment thumbnail is kept.
    /// </summary>
    private void OnSelectedEnvironmentDataChanged(EnvironmentThumbnailData data)
    {
        if (data == null)
            return;

        if (environmentThumbnails.Value.All(a => a.ImageUrl != immersiveRoomThumbnailUrl.Value) &&
            !string.IsNullOrEmpty(immersiveRoomThumbnailUrl.Value))
        {
            return;
        }
        
        // Clearing the local path makes the environment image URL the only thumbnail source.
        currentImmersiveRoomProperties.Value.LocalThumbnailPath = null;
        currentImmersiveRoomProperties.Value.ThumbnailUrl = data.ImageUrl;
        
    }
    

    private void OnHasEndDateChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.HasEndDate = state;
    }

    private void OnThumbnailUrlChanged(string obj)
    {
        currentImmersiveRoomProperties.Value.ThumbnailUrl = obj;
    }

    /// <summary>
    /// Called with true for a new room and false for an existing one; CreateNewImmersiveRoom
    /// replaces the current properties before the shared steps below read them.
    /// </summary>
    private void TogglePanelVisibility(bool isNewRoom)
    {
        isCreatingImmersiveRoom.Value = isNewRoom;
        if (isNewRoom)
        {
            CreateNewImmersiveRoom();
        }

        GetAllDigitalTwins();
        // LoadEnvironments is async void, so it returns at its first await and environments is
        // filled later.
        LoadEnvironments();
        OpenPanelAndSetVariables();
    }

    

    /// <summary>
    /// Fetches all projects, keeps only those with at least one knowledge-base item, and then
    /// reselects the room's connected digital twin from the fresh list.
    /// </summary>
    private void GetAllDigitalTwins()
    {
        if (isFetchingDigitalTwins)
            return;
        
        isFetchingDigitalTwins = true;
        networkService.GetAllProjects().
            Then(data =>
            {
                allProjectsShortData.Value = data
                    .Where(project => project.KnowledgeBaseItems is { Count: > 0 }).ToList();

                if (currentImmersiveRoomProperties.Value.ConnectedDigitalTwinProjectId.IsNullOrEmpty())
                    return;

                // Assigning through Value notifies OnDigitalTwinAddressChanged, which writes the
                // twin's ids back into the room unless the room is open.
                selectedDigitalTwin.Value = GetDigitalTwinItem();
            })
            .Fail(Debug.LogError)
            .Finally(() => isFetchingDigitalTwins = false);
    }

    /// <summary>
    /// Flattens every project's items and returns the first whose ItemIdentifier equals the room's
    /// connected twin id, or null when none matches or the list is still empty. The project id is
    /// not compared.
    /// </summary>
    private KnowledgeBaseItemShortData GetDigitalTwinItem()
    {
        return allProjectsShortData.Value
            .SelectMany(project => project.KnowledgeBaseItems)
            .FirstOrDefault(item => item.ItemIdentifier == currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId);
    }

    /// <summary>
    /// Refreshes the panel variables only when the room becomes open; a change to closed does
    /// nothing.
    /// </summary>
    private void UpdateCurrentRoomData(bool state)
    {
        if(state)
            SetVariablesFromRoomData();
    }

    private void OpenPanelAndSetVariables()
    {
        SetVariablesFromRoomData();
        SetPanelVisibility();
    }

    /// <summary>
    /// Uses SetWithoutNotify so that loading values does not run the change handlers, which would
    /// otherwise write them straight back into the room, validate them, or append the invited users
    /// a second time.
    /// </summary>
    private void SetVariablesFromRoomData()
    {
        roomName.SetWithoutNotify(currentImmersiveRoomProperties.Value.RoomName);
        roomDescription.SetWithoutNotify(currentImmersiveRoomProperties.Value.RoomDescription);
        roomPassword.SetWithoutNotify(currentImmersiveRoomProperties.Value.RoomPassword);
        roomThumbnailPath.SetWithoutNotify(currentImmersiveRoomProperties.Value.ThumbnailUrl);
        selectedDigitalTwin.SetWithoutNotify(GetDigitalTwinItem());
        roomHasEndDate.SetWithoutNotify(currentImmersiveRoomProperties.Value.HasEndDate);
        meetingStartDate.SetWithoutNotify(currentImmersiveRoomProperties.Value.MeetingStartDate);
        meetingEndDate.SetWithoutNotify(currentImmersiveRoomProperties.Value.MeetingEndDate);
        isRoomPublic.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsPublic);
        isRoomRestrictedAccess.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsRestrictedAccess);
        // The admission enum is stored as its integer value; OnRequireAdmissionChanged casts it
        // back.
        requireAdmission.SetWithoutNotify((int)currentImmersiveRoomProperties.Value.AdmissionType);
        invitedUsers.SetWithoutNotify(currentImmersiveRoomProperties.Value.InvitedUsers);
        selectedEnvironmentAddress.SetWithoutNotify(currentImmersiveRoomProperties.Value.EnvironmentAddress);
        // Matches the environment whose addressable AssetGUID equals the room's
        // EnvironmentAddress; null if no thumbnail entry matches.
        selectedEnvironmentData.SetWithoutNotify(environmentThumbnails.Value.FirstOrDefault(data =>
            data.EnvironmentReference.AssetGUID == currentImmersiveRoomProperties.Value.EnvironmentAddress));

        isChatAllowed.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsChatAllowed);
        isAddMediaAllowed.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsAddMediaAllowed);
        isEditMediaAllowed.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsEditMediaAllowed);
        isPointerAllowed.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsPointerAllowed);
        isInvitationsAllowed.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsInvitationsAllowed);
        isMicrophonesDisabled.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsMicrophonesDisabled);
        isForceParticipantsView.SetWithoutNotify(currentImmersiveRoomProperties.Value.IsForceParticipantsView);
        
        // Assigned through Value so that listeners see the new link. With endpoint E, workspace
        // "Team" and room id "abc", the result is "E/deep/virtualroom/Team/abc".
        roomLink.Value = $"{applicationServerEndpoint.Value}/deep/virtualroom/{activeWorkspace.Value.Name}/{currentImmersiveRoomProperties.Value.RoomId}";
        // Thumbnail path was set silently above; this notification runs OnRoomThumbnailUrlChanged
        // once, so the thumbnail image loads from the room's URL.
        roomThumbnailPath.Notify();
    }

    private void SetPanelVisibility()
    {
        isImmersiveRoomSettingsPanelOpen.Value = true;
    }

    /// <summary>
    /// Collects the primary key of every addressable location labelled "Environment Thumbnails" as
    /// the list of environment choices.
    /// </summary>
    private async void LoadEnvironments()
    {
        var environmentLocations =
            await Addressables.LoadResourceLocationsAsync("Environment Thumbnails").Task;

        environments.Value = environmentLocations.Select(location => location.PrimaryKey).ToList();
    }

    /// <summary>
    /// Builds a room with default settings, marks creation mode and opens the panel.
    /// EnvironmentAddress takes the first entry of environments as it stands at call time, or null
    /// if the list is empty.
    /// </summary>
    private void CreateNewImmersiveRoom()
    {
        currentImmersiveRoomProperties.Value = new ImmersiveRoomProperties
        {
            RoomName = "New Immersive Room",
            RoomId = $"{Guid.NewGuid().ToString().Replace("-",string.Empty)}",
            CreationDate = DateTime.Today,
            MeetingStartDate = DateTime.UtcNow,
            MeetingEndDate = DateTime.UtcNow.AddHours(1),
            Owner = activeUser.Value,
            EnvironmentAddress = environments.Value.FirstOrDefault(),
            Workspace = activeWorkspace.Value.Name,
            HasEndDate = false,
            IsPublic = false,
            IsRestrictedAccess = false,
            AdmissionType = ImmersiveRoomAdmissionType.MicrophoneDisable,
            IsChatAllowed = true,
            IsAddMediaAllowed = true,
            IsEditMediaAllowed = true,
            IsPointerAllowed = true,
            IsMicrophonesDisabled = false,
            IsForceParticipantsView = false
        };

        isCreatingImmersiveRoom.Value = true;
        OpenPanelAndSetVariables();
    }

    /// <summary>
    /// Runs on the delete event; the event's data is not read. Afterwards no room is assigned, so
    /// one must be set again before the handlers below fire.
    /// </summary>
    private void ClearImmersiveRoomProperties(ImmersiveRoomPropertiesShortData data)
    {
        currentImmersiveRoomProperties.Value = null;
        isCreatingImmersiveRoom.Value = false;
        isImmersiveRoomSettingsPanelOpen.Value = false;
        ToastManager.ShowInstantly("Room deleted", 2f);
    }
    
    /// <summary>
    /// Merges the incoming users into the room's list and removes duplicates; users are only added,
    /// never removed. For example, existing [a, b] plus incoming [b, c] gives [a, b, c]. A null or
    /// empty list leaves the room unchanged.
    /// </summary>
    private void OnInvitedUsersChanged(List<string> obj)
    {
        if (obj == null || obj.Count == 0)
            return;
        
        currentImmersiveRoomProperties.Value.InvitedUsers.AddRange(obj);
        currentImmersiveRoomProperties.Value.InvitedUsers = currentImmersiveRoomProperties.Value.InvitedUsers.Distinct().ToList();
    }

    private void OnRoomPublicChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsPublic = state;
    }

    private void OnRoomRestrictedAccessChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsRestrictedAccess = state;
    }

    private void OnChatAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsChatAllowed = state;
    }

    private void OnAddMediaAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsAddMediaAllowed = state;
    }

    private void OnEditMediaAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsEditMediaAllowed = state;
    }
    
    private void OnPointerAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsPointerAllowed = state;
    }
    
    private void OnInvitationsAllowedChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsInvitationsAllowed = state;
    }
    
    private void OnMicrophonesDisabledChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsMicrophonesDisabled = state;
    }
    
    private void OnForceParticipantsViewChanged(bool state)
    {
        currentImmersiveRoomProperties.Value.IsForceParticipantsView = state;
    }

    private void OnRequireAdmissionChanged(int type)
    {
        currentImmersiveRoomProperties.Value.AdmissionType = (ImmersiveRoomAdmissionType)type;
    }

    /// <summary>
    /// Valid names, including an empty one stored as "", go to SetRoomName; a too-long name raises
    /// wrongImmersiveRoomNameEvent with the failure message and leaves the stored name unchanged.
    /// </summary>
    private void OnRoomNameChanged(string inputName)
    {
        ValidateStringInput(inputName, NAME_MAX_LENGTH, null)
            .Match(SetRoomName, wrongImmersiveRoomNameEvent.Invoke);
    }
    
    private void SetRoomName(string roomName)
    {
        currentImmersiveRoomProperties.Value.RoomName = roomName;
    }

    /// <summary>
    /// Same flow as the name with the 1000-character limit; failures raise
    /// wrongImmersiveRoomDescriptionEvent.
    /// </summary>
    private void OnRoomDescriptionChanged(string roomDescription)
    {
        ValidateStringInput(roomDescription, DESCRIPTION_MAX_LENGTH, null)
            .Match(SetRoomDescription, wrongImmersiveRoomDescriptionEvent.Invoke);
    }
    
    private void SetRoomDescription(string roomDescription)
    {
        currentImmersiveRoomProperties.Value.RoomDescription = roomDescription;
    }

    private void OnRoomPasswordChanged(string password)
    {
        currentImmersiveRoomProperties.Value.RoomPassword = password;
    }

    /// <summary>
    /// Loads the image asynchronously and publishes the texture of the first item of the result to
    /// roomThumbnail once it arrives.
    /// </summary>
    private void OnRoomThumbnailUrlChanged(string url)
    {
        url.LoadImageFromUrl(image => { roomThumbnail.Value = image.Item1.texture; });
    }

    /// <summary>
    /// Stores the picked start time in the room; the call before it reassigns the variable's
    /// current value without notification.
    /// </summary>
    private void OnMeetingStartDateChanged(DateTime startMeetingDate)
    {
        UpdateStartMeetingTime();
        currentImmersiveRoomProperties.Value.MeetingStartDate = startMeetingDate;
    }

    private void OnMeetingEndDateChanged(DateTime endMeetingDate)
    {
        UpdateEndMeetingTime();
        currentImmersiveRoomProperties.Value.MeetingEndDate = endMeetingDate;
    }

    /// <summary>
    /// Environment changes are ignored while the room is open, so a running room keeps its
    /// environment.
    /// </summary>
    private void OnEnvironmentAddressChanged(string environmentAddress)
    {
        if (!isImmersiveRoomOpen.Value)
        {
            currentImmersiveRoomProperties.Value.EnvironmentAddress = environmentAddress;
        }
    }
    
    /// <summary>
    /// Ignores null selections and changes made while the room is open; otherwise it stores the
    /// twin's item and project ids and ties the room to the active workspace's name.
    /// </summary>
    private void OnDigitalTwinAddressChanged(KnowledgeBaseItemShortData digitalTwinIdentifier)
    {
        if (digitalTwinIdentifier == null || isImmersiveRoomOpen.Value)
            return;
        
        currentImmersiveRoomProperties.Value.ConnectedDigitalTwinId = digitalTwinIdentifier.ItemIdentifier;
        currentImmersiveRoomProperties.Value.ConnectedDigitalTwinProjectId = digitalTwinIdentifier.ProjectIdentifier;
        currentImmersiveRoomProperties.Value.Workspace = activeWorkspace.Value.Name;
    }
    
    /// <summary>
    /// Returns Success with the text, Success("") for null or empty input, or Failure with a
    /// message when the text is longer than maxLength or fails the optional regex. Both callers
    /// pass no regex, so only the length check applies to them.
    /// </summary>
    private Result<string, string> ValidateStringInput(string inputName, int maxLength,Regex condition = null, string errorMessage = "")
    {
        if (string.IsNullOrEmpty(inputName))
        {
            return Result.Success("");
        }

        if (inputName.Length > maxLength)
        {
            return Result.Failure($"Input is too long, must be less than {maxLength} characters");
        }

        if (condition != null && !condition.IsMatch(inputName))
        {
            return Result.Failure(errorMessage);
        }

        return Result.Success(inputName);
    }

    private void UpdateStartMeetingTime()
    {
        meetingStartDate.SetWithoutNotify(meetingStartDate.Value);
    }
    
    private void UpdateEndMeetingTime()
    {
        meetingEndDate.SetWithoutNotify(meetingEndDate.Value);
    }

    /// <summary>
    /// Clearing the thumbnail URL through Value notifies OnThumbnailUrlChanged, which also empties
    /// the room's ThumbnailUrl.
    /// </summary>
    private void OnRemoveThumbnailEvent()
    {
        roomThumbnail.Value = null;
        immersiveRoomThumbnailUrl.Value = string.Empty;
        immersiveRoomLocalThumbnailPath.Value = string.Empty;
    }
}
