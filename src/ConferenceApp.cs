using System;
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The call app of a remote-support room. It joins the room through RemoteSupportManager, sends
/// that manager's queued messages on its socket, keeps one tile (VideoData) per participant and
/// hands the room's events on to the tiles and to the managers that listen. It wakes before the
/// call's integrator (-600), which wires its events in Awake.
/// </summary>
[DefaultExecutionOrder(-700)]
public class ConferenceApp : MonoBehaviour
{
    /// <summary>
    /// The resolution a peer asked to receive this client's video at. The names make the
    /// "dynamic" + SID + name rooms the encoders emit to.
    /// </summary>
    public enum RequestedRes
    {
        null_,
        None,
        Quarter,
        Half,
        Full
    }

    /// <summary>
    /// One participant's tile in the room.
    /// </summary>
    public class VideoData
    {
        public ConnectionId ConnectionId;
        public GameObject uiObject;
        public RemoteViewHolder RemoteViewHolderRef;
        public RequestedRes RequestedRes;
    }

    public static ConferenceApp Instance;

    /// <summary>
    /// A text (JSON) message from a peer of the room.
    /// </summary>
    public static event Action<MessageEventArgs> OnMessage;

    #region Variables

    [Header("References")]
    public RemoteSupportManager RemoteSupportManagerRef;
    [SerializeField] private RemoteViewHolder remoteViewHolderPrefab;
    [SerializeField] private SupportARVideosHolder videosHolder;
    public Texture2D uNoImgTexture;

    [Header("Data")]
    public bool IsConnected;
    public bool IsAppMute;
    public List<VideoData> AllVideosData = new List<VideoData>();
    public Dictionary<int, Vector3> localOrientations = new Dictionary<int, Vector3>();

    [Header("Events")]
    public UnityEvent OnUserJoined = new UnityEvent();
    public UnityEvent OnUserLeft = new UnityEvent();

    private int lastConnectionId;

    #endregion

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Decodes the frames each tile queued, in order, and sends what RemoteSupportManager queued,
    /// in order, once its socket exists.
    /// </summary>
    private void Update()
    {
        foreach (VideoData video in AllVideosData.ToArray())
        {
            RemoteViewHolder tile = video.RemoteViewHolderRef;
            if (tile != null)
            {
                QueuedDecoderFrame[] frames = tile.QueuedDecoderFrames.ToArray();
                tile.QueuedDecoderFrames.Clear();
                foreach (QueuedDecoderFrame frame in frames)
                {
                    tile.DecodeThreaded(frame.Data, frame.width, frame.height);
                }
            }
        }

        if (RemoteSupportManagerRef == null || RemoteSupportManagerRef.m_socketManager == null)
        {
            return;
        }

        Flush(RemoteSupportManager.MessageQueue);
        Flush(RemoteSupportManager.VideoMessageQueue);
    }

    private void Flush(List<RemoteSupportManager.MsgItem> queue)
    {
        RemoteSupportManager.MsgItem[] items;
        lock (queue)
        {
            items = queue.ToArray();
            queue.Clear();
        }

        foreach (var item in items)
        {
            RemoteSupportManagerRef.m_socketManager.Socket.Emit(item.EventName, item.args);
        }
    }

    #region Room

    /// <summary>
    /// Joins the room on the support room's media server and shows the local tile.
    /// </summary>
    public void Join(string roomId, bool startMuted = false, bool useVideo = false)
    {
        SetMute(startMuted);
        RemoteSupportManagerRef.UseVideo = useVideo;
        RemoteSupportManagerRef.UseAudio = true;

        AddVideo(ConnectionId.Local, true);

        string server = ApplicationConfig.activeSupportRoom?.RoomServerId;
        if (string.IsNullOrEmpty(server))
        {
            server = ApplicationConfig.GetDefaultConferenceAppSocketEndPoint;
        }

        RemoteSupportManagerRef.Init(server, roomId);
    }

    /// <summary>
    /// Tells the room this user left, closes the socket and removes every tile.
    /// </summary>
    public void ShutdownButtonPressed()
    {
        if (RemoteSupportManagerRef != null && RemoteSupportManagerRef.m_socketManager != null)
        {
            RemoteSupportManagerRef.SendUserLeft();
            RemoteSupportManagerRef.OnClose();
            RemoteSupportManagerRef.m_socketManager = null;
        }

        for (int i = AllVideosData.Count - 1; i >= 0; i--)
        {
            RemoveVideo(AllVideosData[i]);
        }

        localOrientations.Clear();
        IsConnected = false;
    }

    public void SetMute(bool state)
    {
        IsAppMute = state;
    }

    #endregion

    #region Sending

    public void Send(string message)
    {
        RemoteSupportManagerRef.SendMsg(message);
    }

    /// <summary>
    /// The socket is reliable whatever is asked.
    /// </summary>
    public void Send(string message, bool reliable)
    {
        RemoteSupportManagerRef.SendMsg(message);
    }

    /// <summary>
    /// To one peer: each client joins a room named after its session id.
    /// </summary>
    public void Send(string message, bool reliable, ConnectionId id)
    {
        RemoteSupportManagerRef.SendMsg(message, id.SID);
    }

    public void Send(byte[] data, bool reliable, ConnectionId id)
    {
        RemoteSupportManagerRef.SendMsg(data, id.SID);
    }

    #endregion

    #region Room events

    /// <summary>
    /// A peer joined (gets its id and a tile), left (loses its tile), or sent a message (handed to
    /// OnMessage) or data (type 4: a high-resolution frame for its tile).
    /// </summary>
    public void Call_CallEvent(CallEventArgs args)
    {
        switch (args.Type)
        {
            case CallEventType.CallAccepted:
                args.ConnectionId.id = ++lastConnectionId;
                AddVideo(args.ConnectionId, false);
                OnUserJoined.Invoke();
                break;
            case CallEventType.CallEnded:
                if (args.ConnectionId == null)
                {
                    return;
                }

                RemoteSupportManagerRef.RemoveUser(args.ConnectionId.SID);
                var left = GetRemoteView(args.ConnectionId.id);
                if (left != null)
                {
                    RemoveVideo(left);
                }

                OnUserLeft.Invoke();
                break;
            case CallEventType.Message:
                OnMessage?.Invoke((MessageEventArgs)args);
                break;
            case CallEventType.DataMessage:
                var data = (DataMessageEventArgs)args;
                var video = args.ConnectionId == null ? null : GetRemoteView(args.ConnectionId.id);
                if (video != null && data.Content.Length > 0 && data.Content[0] == 4)
                {
                    video.RemoteViewHolderRef.OnHiresFrameReceived(data.Content);
                }

                break;
        }
    }

    public void OnFrameUpdate(ConnectionId user, byte[] frame, int width, int height, int frameId, int rotation, double timeStamp)
    {
        var video = GetRemoteView(user.id);
        if (video == null)
        {
            return;
        }

        video.RemoteViewHolderRef.ActiveFrameId = frameId;
        video.RemoteViewHolderRef.OnFrameUpdate(frame, width, height, timeStamp);
    }

    public void OnHeartBeat(ConnectionId user)
    {
        GetRemoteView(user.id)?.RemoteViewHolderRef.OnHeartBeat();
    }

    /// <summary>
    /// A peer asked for this client's video at another resolution; the encoders count again.
    /// </summary>
    public void UpdateRequestedRes(ConnectionId user, int res)
    {
        var video = GetRemoteView(user.id);
        if (video == null)
        {
            return;
        }

        video.RequestedRes = (RequestedRes)res;
        if (VirtualCamera.Instance)
        {
            VirtualCamera.Instance.UpdateAllSubscribers();
        }
    }

    #endregion

    #region Tiles

    public VideoData GetRemoteView(int id)
    {
        return AllVideosData.Find(v => v.ConnectionId != null && v.ConnectionId.id == id);
    }

    /// <summary>
    /// The local camera's frame shows on the local tile.
    /// </summary>
    public void OnLocalFrameUpdate(Texture frame, int mirrored = 0)
    {
        var local = GetRemoteView(ConnectionId.Local.id);
        if (local != null && local.RemoteViewHolderRef.VideoHolderRef)
        {
            local.RemoteViewHolderRef.VideoHolderRef.texture = frame;
        }
    }

    public void OnLocalShareScreenUpdate(Texture2D frame)
    {
        OnLocalFrameUpdate(frame);
    }

    private void AddVideo(ConnectionId id, bool isLocal)
    {
        if (GetRemoteView(id.id) != null || remoteViewHolderPrefab == null)
        {
            return;
        }

        // The local tile shows this user; a peer's tile a user of its own.
        var view = Instantiate(remoteViewHolderPrefab);
        view.IsLocal = isLocal;
        view.RemoteId = id;
        view.UserRef = isLocal ? ApplicationConfig.ActiveUser : new AppUser();
        AllVideosData.Add(new VideoData { ConnectionId = id, uiObject = view.gameObject, RemoteViewHolderRef = view });
        view.Init();
        if (videosHolder)
        {
            videosHolder.AddVideo(view);
        }
    }

    /// <summary>
    /// The tile removes its VideoData itself when it is destroyed.
    /// </summary>
    private void RemoveVideo(VideoData video)
    {
        AllVideosData.Remove(video);
        if (video.uiObject)
        {
            Destroy(video.uiObject);
        }
    }

    #endregion
}
