/*
 * Creates, deletes, duplicates and updates immersive rooms through a network service in response
 * to scriptable events. Each successful change is copied into a locally stored room list, and then
 * the room page is refreshed. Every local change runs inside the network call's success callback,
 * so a failed request leaves the local list untouched. Ownership checks gate updating and
 * deleting, and changes to the local thumbnail path are copied onto the current room properties.
 */
using System;
using System.Collections.Generic;

using Frontline.Data;
using Frontline.Modules.ImmersiveRoom.Network;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;

using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;

using UnityEngine;

public class ImmersiveRoomCreationController : MonoBehaviour
{
    [Header("Events")]
    [SerializeField]
    private ScriptableEventListener createImmersiveRoomEvent;
    [SerializeField]
    private ScriptableEventListener<ImmersiveRoomPropertiesShortData> deleteImmersiveRoomEvent;
    [SerializeField]
    private ScriptableEventListener updateImmersiveRoomEvent;
    [SerializeField]
    private ScriptableEventListener<ImmersiveRoomPropertiesShortData> duplicateImmersiveRoomEvent;

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<AppUser> activeUser;
    [SerializeField]
    private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;

    [SerializeField]
    private ImmersiveRoomNetworkService networkService;

    [SerializeField]
    private ScriptableEventInvoker refreshImmersiveRoomPageEvent;

    [SerializeField]
    private ScriptableVariable<string> immersiveRoomLocalThumbnailPath;
    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomSettingsPanelOpen;

    private void Awake()
    {
        createImmersiveRoomEvent += CreateImmersiveRoom;
        deleteImmersiveRoomEvent += DeleteImmersiveRoom;
        updateImmersiveRoomEvent += UpdateImmersiveRoom;
        duplicateImmersiveRoomEvent += DuplicateImmersiveRoom;

        immersiveRoomLocalThumbnailPath.OnValueChanged += UpdateCurrentImmersiveRoomThumbnail;
    }

    private void OnDestroy()
    {
        createImmersiveRoomEvent -= CreateImmersiveRoom;
        deleteImmersiveRoomEvent -= DeleteImmersiveRoom;
        updateImmersiveRoomEvent -= UpdateImmersiveRoom;
        duplicateImmersiveRoomEvent -= DuplicateImmersiveRoom;

        immersiveRoomLocalThumbnailPath.OnValueChanged -= UpdateCurrentImmersiveRoomThumbnail;
    }

    private void UpdateCurrentImmersiveRoomThumbnail(string localThumbnailPath)
    {
        // The thumbnail path can change while no room is selected; in that case the change is
        // ignored.
        if (currentImmersiveRoomProperties.Value != null)
        {
            currentImmersiveRoomProperties.Value.LocalThumbnailPath = localThumbnailPath;
        }
    }

    private void CreateImmersiveRoom()
    {
        // Creating a room reuses UpdateImmersiveRoom with the current properties, and the room is
        // added to the local list only after the service call succeeds.
        networkService.UpdateImmersiveRoom(currentImmersiveRoomProperties.Value)
            .Then(() =>
            {
                CreateRoomLocally(currentImmersiveRoomProperties.Value);

                OnImmersiveRoomSaved();
            });
    }

    private void DeleteImmersiveRoom(ImmersiveRoomPropertiesShortData data)
    {
        // Deletion is allowed to the room's owner or to any workspace owner; anyone else returns
        // without a message.
        if (!ValidateOwnership(data.Owner) && !activeUser.Value.IsWorkspaceOwner)
        {
            return;
        }

        networkService.DeleteImmersiveRoom(data.RoomId)
            .Then(() =>
            {
                DeleteRoomLocally(data);

                refreshImmersiveRoomPageEvent.Invoke();
            });
    }

    private void DuplicateImmersiveRoom(ImmersiveRoomPropertiesShortData data)
    {
        networkService.GetImmersiveRoom(data.RoomId)
            .Then(room =>
            {
                // Before upload, the fetched copy gets a fresh guid and the active user as owner,
                // so it is saved as a separate room owned by the user who duplicated it.
                room.RoomId = Guid.NewGuid().ToString();
                room.Owner = activeUser.Value;

                networkService.UpdateImmersiveRoom(room)
                    .Then(() =>
                    {
                        CreateRoomLocally(room);

                        refreshImmersiveRoomPageEvent.Invoke();
                    });
            })
            .Fail(Debug.LogError);
    }

    private void UpdateImmersiveRoom()
    {
        // Unlike deletion, updating requires the active user to own the current room.
        if (!ValidateOwnership())
        {
            return;
        }

        networkService.UpdateImmersiveRoom(currentImmersiveRoomProperties.Value)
            .Then(OnImmersiveRoomSaved);
    }

    private bool ValidateOwnership()
    {
        return ValidateOwnership(currentImmersiveRoomProperties.Value?.Owner);
    }

    private bool ValidateOwnership(AppUserShort user)
    {
        // A null user gives a null id through ?., so the check fails unless the active user's id
        // is also null.
        return user?.id == activeUser.Value.id;
    }

    private void CreateRoomLocally(ImmersiveRoomPropertiesShortData room)
    {
        try
        {
            // If the local list cannot be loaded, Do skips the callback and nothing is saved;
            // exceptions are written to the console and rethrown to the caller.
            ImmersiveRoomUtils.LoadRoomsLocally()
                .Do(list =>
                {
                    list.Add(room);

                    ImmersiveRoomUtils.SaveRoomsLocally(list);
                });
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }

        if (ES3.KeyExists("AllImmersiveRooms")) ES3.Load<List<ImmersiveRoomPropertiesShortData>>("AllImmersiveRooms");
    }

    private void OnImmersiveRoomSaved()
    {
        isImmersiveRoomSettingsPanelOpen.Value = false;

        MaterialUI.ToastManager.ShowInstantly("Room settings saved", 2f, null);

        refreshImmersiveRoomPageEvent.Invoke();
    }

    private void DeleteRoomLocally(ImmersiveRoomPropertiesShortData room)
    {
        try
        {
            // Zip yields a value only when both the stored room and the stored list are found, so
            // a room missing locally leaves the file unchanged; exceptions here are logged, not
            // rethrown.
            Option.Zip(ImmersiveRoomUtils.GetLocalRoom(room.RoomId), ImmersiveRoomUtils.LoadRoomsLocally(), (a, list) => (a, list))
                .Do(RemoveRoomFromList);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void RemoveRoomFromList((ImmersiveRoomPropertiesShortData a, List<ImmersiveRoomPropertiesShortData> list) pair)
    {
        // The room found by GetLocalRoom comes from a load of its own, so it is matched by id.
        pair.list.RemoveAll(room => room.RoomId == pair.a.RoomId);
        
        // The trimmed list replaces the stored one; if no entry matched, the same list is saved
        // back.
        ImmersiveRoomUtils.SaveRoomsLocally(pair.list);
    }
}
