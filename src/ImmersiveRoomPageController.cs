/*
 * Shows the immersive-room grid, keeps it refreshed and opens, edits, deletes or duplicates rooms.
 * A repeating timer loads rooms from the local cache and then from the network service. On a
 * successful fetch the rooms are cached and split by IsPublic into a workspace list and a private
 * list. Whichever list matches the current tab is pushed to the grid through an event. Opening a
 * room, whether from a thumbnail click or by id, fetches the full properties, stores them in the
 * shared variable and then raises the lobby flag.
 */
using System.Collections.Generic;
using System.Linq;
using BestHTTP.Connections.HTTP2;
using Frontline.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;

public class ImmersiveRoomPageController : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isWorkspaceRoomsTabOpen;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> supportShowDigitalTwinEnvironment;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;

    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker<List<ImmersiveRoomPropertiesShortData>> changeImmersiveRoomPageGridDataEvent;
    [SerializeField] private ScriptableEventListener<ImmersiveRoomPropertiesShortData> onImmersiveRoomThumbnailClickedEvent;
    [SerializeField] private ScriptableEventListener<ImmersiveRoomPropertiesShortData> openImmersiveRoomItemContextMenuEvent;
    [SerializeField] private ScriptableEventInvoker<ImmersiveRoomPropertiesShortData> deleteImmersiveRoomEvent;
    [SerializeField] private ScriptableEventInvoker<ImmersiveRoomPropertiesShortData> duplicateImmersiveRoomEvent;
    [SerializeField] private ScriptableEventInvoker<bool> openImmersiveRoomSettingsPanelEvent;
    [SerializeField] private ScriptableEventListener refreshImmersiveRoomPageEvent;
    [SerializeField] private ScriptableEventListener<string> openImmersiveRoomByIdEvent;

    [Header("Services")]
    [SerializeField] private ImmersiveRoomNetworkService networkService;

    private List<ImmersiveRoomPropertiesShortData> workspaceRooms = new List<ImmersiveRoomPropertiesShortData>();
    private List<ImmersiveRoomPropertiesShortData> privateRooms = new List<ImmersiveRoomPropertiesShortData>();

    private const int FETCH_ROOMS_INTERVAL = 300; // Seconds

    /// <summary>
    /// The open-by-id handler is subscribed here, before Start, so a request raised during scene
    /// start-up is not missed. The room-open and digital-twin flags are reset on every load of this
    /// page.
    /// </summary>
    private void Awake()
    {
        openImmersiveRoomByIdEvent += OpenRoomById;
        isImmersiveRoomOpen.SetWithoutNotify(false);
        supportShowDigitalTwinEnvironment.SetWithoutNotify(true);
    }
    
    private void Start()
    {
        // The first fetch is scheduled before the listeners are attached. A refresh event later
        // simply reschedules the same timer.
        FetchAllRooms();
        isWorkspaceRoomsTabOpen.OnValueChanged += SetCurrentTab;
        onImmersiveRoomThumbnailClickedEvent += OnRoomClicked;
        openImmersiveRoomItemContextMenuEvent += OnImmersiveRoomItemContextMenuClicked;
        refreshImmersiveRoomPageEvent += FetchAllRooms;
    }

    private void OnDestroy()
    {
        isWorkspaceRoomsTabOpen.OnValueChanged -= SetCurrentTab;
        onImmersiveRoomThumbnailClickedEvent -= OnRoomClicked;
        openImmersiveRoomItemContextMenuEvent -= OnImmersiveRoomItemContextMenuClicked;
        refreshImmersiveRoomPageEvent -= FetchAllRooms;
        openImmersiveRoomByIdEvent -= OpenRoomById;
    }

    private void OnImmersiveRoomItemContextMenuClicked(ImmersiveRoomPropertiesShortData data)
    {
        SELVEVIK.ContextMenu.FrontlineContextMenuManager.OpenContextMenu(new ContextMenuItemData[]
        {
            new ContextMenuItemData
            {
                // Edit is offered only to the room's owner. Delete is also offered to a workspace
                // owner. Duplicate has no visibility rule.
                Text = () => "Edit",
                Callback = () =>
                {
                    EditImmersiveRoom(data);
                },
                IsVisible = () => ValidateHost(data.Owner)
            },
            new ContextMenuItemData
            {
                Text = () => "Delete",
                Callback = () => deleteImmersiveRoomEvent.Invoke(data),
                IsVisible = () => ValidateHost(data.Owner) || activeUser.Value.IsWorkspaceOwner
            },
            new ContextMenuItemData
            {
                Text = () => "Duplicate",
                Callback = () => duplicateImmersiveRoomEvent.Invoke(data)
            },
        });
    }

    /// <summary>
    /// Compares only the user ids of the active user and the room owner.
    /// </summary>
    private bool ValidateHost(AppUserShort dataOwner) => activeUser.Value.id == dataOwner.id;

    private void EditImmersiveRoom(ImmersiveRoomPropertiesShortData data)
    {
        // The thumbnail data is only a short record, so the full room is fetched by id. It is
        // stored in the shared variable before the settings panel event fires, so the value is in
        // place when the panel opens.
        networkService.GetImmersiveRoom(data.RoomId).Then(room =>
        {
            currentImmersiveRoomProperties.Value = room;
            openImmersiveRoomSettingsPanelEvent.Invoke(false);
        }).Fail(Debug.LogError);
    }

    private void OnRoomClicked(ImmersiveRoomPropertiesShortData data) => OpenRoomById(data.RoomId);

    private void OpenRoomById(string roomId)
    {
        // The properties are set before the lobby flag, so the room is already current when the
        // lobby opens.
        networkService.GetImmersiveRoom(roomId).Then(room =>
        {
            currentImmersiveRoomProperties.Value = room;
            isImmersiveRoomLobbyOpen.Value = true;
        }).Fail(GetImmersiveRoomFail);
    }

    private void GetImmersiveRoomFail(object e)
    {
        // Only an HTTP2Response with status 532 gets the private-room message. Any other status,
        // or an error of another type (where the cast yields null), gets the generic message.
        var message = (e as HTTP2Response)?.StatusCode == 532 ?
            "Immersive room is Private" :
            "Failed to open immersive room";
        bool WorkspaceCompareCondition() => !WorkspaceDataNetworkManager.IsFetchingWorkspaceData;
        ToastManager.Show(message);
        // Restoring the last workspace waits until workspace data has finished fetching. This
        // keeps the restore from racing an ongoing workspace load.
        this.After(WorkspaceCompareCondition).Call(Functions.RestoreLastWorkspace);
    }
    
    /// <summary>
    /// Ignores its argument and reloads exactly like the parameterless overload.
    /// </summary>
    private void GetAllRooms(ImmersiveRoomPropertiesShortData data)
    {
        GetAllRooms();
    }
    
    private void GetAllRooms()
    {
        // The cached rooms, if present, are shown at once. The network result then replaces them
        // when it arrives, and a network failure is only logged.
        ImmersiveRoomUtils.LoadRoomsLocally().Do(OnRoomsLoaded);

        networkService.GetAllImmersiveRooms()
            .Then(OnAllRoomsReceived)
            .Fail(Debug.LogError);
    }

    private void FetchAllRooms()
    {
        // Cancelling first keeps repeated refresh events from stacking timers. For example, two
        // refreshes still leave a single schedule: one immediate run, then one every 300 seconds.
        CancelInvoke(nameof(GetAllRooms));
        InvokeRepeating(nameof(GetAllRooms), 0, FETCH_ROOMS_INTERVAL);
    }
    
    private void OnAllRoomsReceived(ImmersiveRoomNetworkService.AllImmersiveRoomsData allRoomsData)
    {
        // The fresh list is cached before it is shown, so the next local load starts from this
        // data.
        ImmersiveRoomUtils.SaveRoomsLocally(allRoomsData.AllRooms);
        OnRoomsLoaded(allRoomsData.AllRooms);
    }

    /// <summary>
    /// The new tab value is ignored, because SetRoomsList reads the variable itself.
    /// </summary>
    private void SetCurrentTab(bool isPublic) => SetRoomsList();

    private void OnRoomsLoaded(List<ImmersiveRoomPropertiesShortData> allRooms)
    {
        // The grouping yields at most two groups, keyed true and false. Both lists are cleared
        // first, so a kind with no rooms ends up empty instead of keeping old entries. For
        // example, three public rooms and two private rooms give workspaceRooms 3 and privateRooms
        // 2, while an empty input leaves both lists empty.
        var roomsByPrivacy = allRooms.GroupBy(room => room.IsPublic);
        workspaceRooms.Clear();
        privateRooms.Clear();

        foreach (var roomGroup in roomsByPrivacy)
        {
            if (roomGroup.Key)
                workspaceRooms = roomGroup.ToList();
            else
                privateRooms = roomGroup.ToList();
        }

        SetRoomsList();
    }

    private void SetRoomsList()
    {
        // Pending toasts are flushed on every grid update, including the periodic refresh.
        ToastManager.ClearQueueInstantly();
        
        // A true value shows the public (workspace) rooms, and false shows the private ones.
        if (isWorkspaceRoomsTabOpen.Value)
            SetWorkspaceRooms();
        else
            SetPrivateRooms();
    }

    private void SetWorkspaceRooms() => changeImmersiveRoomPageGridDataEvent.Invoke(workspaceRooms);

    private void SetPrivateRooms() => changeImmersiveRoomPageGridDataEvent.Invoke(privateRooms);
}
