/*
 * Keeps remote users' avatars in an immersive room in sync over a socket data channel. Every
 * SendUserInfoEvery seconds, the local camera position and a look target two units ahead are
 * converted into SceneRoot's local space and published through syncLocalDataEvent as an
 * AvatarSocketMessage. A received message's OnDataReceived goes through the static Instance to
 * OnUserUpdated, which updates or creates the avatar keyed by socket id. Each frame, avatars not
 * heard from for RemoveUserIdle seconds are destroyed. Instance stays null until Start runs.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Avatars;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using SELVEVIK.RuntimeManagment.VR;
using UnityEngine;
using Socket = BestHTTP.SocketIO.Socket;

public class ImmersiveUserAvatarsManager : MonoBehaviour
{
    public static ImmersiveUserAvatarsManager Instance;

    /// <summary>
    /// Keyed by the sender's socket id.
    /// </summary>
    public Dictionary<string, UserAvatarRef> AllUserAvatarsRef = new Dictionary<string, UserAvatarRef>();


    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<string> deviceGUID;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<Socket> activeSocket;
    [SerializeField] private ScriptableVariable<Transform> immersiveRoomMainCamera;
    [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    [SerializeField] private ScriptableVariable<bool> isPointerShowing;
    [SerializeField] private ScriptableVariable<Vector3> pointerPosition;
    public float SendUserInfoEvery = 0.2f;

    public UserAvatarManager AvatarPrefab;

    public Transform SceneRoot;
    /// <summary>
    /// The Time.time of the last send.
    /// </summary>
    private float LstUserSyncTime = 0;

    /// <summary>
    /// A reused buffer, because the dictionary cannot be changed while it is being enumerated.
    /// </summary>
    private List<string> keysToRemove = new List<string>();

    public float RemoveUserIdle = 3f;

    public void Start()
    {
        Instance = this;
    }

    public void Update()
    {
        if (!gameObject.scene.isLoaded)
            return;
        SyncLocalAvatar();
        HandleRemoteAvatars();
    }

    private void HandleRemoteAvatars()
    {
        foreach (var userRef in AllUserAvatarsRef)
        {
            // With RemoveUserIdle at 3, a user last updated 3.5 s ago has its avatar destroyed and
            // its entry removed.
            if ((DateTime.UtcNow - userRef.Value.LastUpdate).TotalSeconds > RemoveUserIdle)
            {
                Destroy(userRef.Value.UserAvatarManager.gameObject);
                keysToRemove.Add(userRef.Key);
            }
        }

        foreach (var key in keysToRemove)
            AllUserAvatarsRef.Remove(key);
        keysToRemove.Clear();
    }

    private void SyncLocalAvatar()
    {
        // At 0.2 s this allows at most about five sends per second. Because the check is <=, a gap
        // of exactly 0.2 s still waits.
        if (Time.time - LstUserSyncTime <= SendUserInfoEvery)
            return;

        SendUserInfo();
        LstUserSyncTime = Time.time;
    }

    private void SendUserInfo()
    {
        // A point two units along the camera's forward direction, sent so receivers can aim the
        // avatar's head.
        var lookat = immersiveRoomMainCamera.Value.position + immersiveRoomMainCamera.Value.forward * 2f;

        AvatarSocketMessage avatarSocketMessage = new AvatarSocketMessage()
        {
            userAvatarInfo = new UserAvatarInfo
            {
                avatarType = AvatarType.Immersive,
                UserName = activeUser.Value.GetFullName(true),
                AvatarModelUrl = activeUser.Value.AvatarModelUrl,
                AvatarPos = SceneRoot.InverseTransformPoint(immersiveRoomMainCamera.Value.position),
                HeadTarget = SceneRoot.InverseTransformPoint(lookat),
                PointerActive = isPointerShowing.Value,
                PointerLocation = pointerPosition.Value
            },
            id = activeSocket.Value.Id
        };
        // The position and head target are local to SceneRoot, matching CreateUserAvatar, which
        // places avatars under SceneRoot by localPosition. The pointer location is sent
        // unconverted.
        syncLocalDataEvent.Invoke(avatarSocketMessage);
    }


    public class AvatarSocketMessage : ISyncData
    {
        public UserAvatarInfo userAvatarInfo;
        public string id;

        public void OnDataReceived()
        {
            ImmersiveUserAvatarsManager.Instance.OnUserUpdated(userAvatarInfo, id);
        }
    }


    public void OnUserUpdated(UserAvatarInfo userAvatarInfo, string id)
    {
        // The first branch runs when the id is already known and refreshes its timestamp. The
        // second creates and stores a new avatar.
        CollectionsOperations.LookUp(AllUserAvatarsRef, id).Match(user =>
        {
            user.LastUpdate = DateTime.UtcNow;
            user.UserAvatarManager.UpdateUserAvatarInfo(userAvatarInfo);
        }, () =>
        {
            UserAvatarRef f = new UserAvatarRef();
            f.UserAvatarInfo = userAvatarInfo;
            f.Id = id;
            f.UserAvatarManager = CreateUserAvatar(userAvatarInfo);
            f.LastUpdate = DateTime.UtcNow;
            AllUserAvatarsRef[id] = f;
        });
    }


    /// <summary>
    /// The avatar is parented to SceneRoot and activated before Init receives the info.
    /// </summary>
    public UserAvatarManager CreateUserAvatar(UserAvatarInfo f)
    {
        print(gameObject.name + " CREATING USER AVATAR !!!!!");
        UserAvatarManager newAvatar = Instantiate(AvatarPrefab, SceneRoot);
        newAvatar.gameObject.SetActive(true);
        newAvatar.transform.localPosition = f.AvatarPos;
        newAvatar.Init(f);
        return newAvatar;
    }
}

/// <summary>
/// Links a socket id to its avatar instance. LastUpdate is in UTC and drives the idle removal
/// check.
/// </summary>
[Serializable]
public class UserAvatarRef
{
    public string UserName;
    public string Id;
    public UserAvatarManager UserAvatarManager;
    public UserAvatarInfo UserAvatarInfo;
    public DateTime LastUpdate;
}
