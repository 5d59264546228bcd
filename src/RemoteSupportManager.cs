/*
 * Connects this client to a Socket.IO media server for one room and relays chat, data,
 * video-frame, heartbeat, keyframe, screen-share and leave events between the socket and the
 * conference layer. JoinRoom builds the socket manager and calls SocketEventHandlers, and
 * OnConnected then queues joins for the session room and the active room. Outgoing traffic is
 * added under a lock to the static MessageQueue or VideoMessageQueue rather than emitted at once,
 * except SendUserLeft, which emits on the socket directly. Incoming handlers share ActiveUserList,
 * keyed by sender socket id, and userLeftList, which mutes a departed sender for a few seconds.
 */
using Frontline;
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using SELVEVIK.Tools;

public class RemoteSupportManager : MonoBehaviour
{
    [SerializeField]
    Frontline.ScriptableData.Variables.ScriptableVariable<List<RemoteViewHolder>> remoteSupportVideos; //User can set list of their  remote peer view objects in the inspector override this and set your own objects and get remote users’ video frames

    public static RemoteSupportManager Instance;
    public string ActiveRoom = "TestRoom";
    public int Orientation;
    public bool IsConnected = false;
    /// <summary>
    /// Maps a sender socket id to its connection; OnUserjoin adds entries with id -2, RemoveUser
    /// and OnClose take them out.
    /// </summary>
    private Dictionary<string, ConnectionId> ActiveUserList = new Dictionary<string, ConnectionId>();
    public BestHTTP.SocketIO3.SocketManager m_socketManager;
    /// <summary>
    /// Filled from global scriptable data in Awake and overwritten with the server address each
    /// time JoinRoom runs.
    /// </summary>
    Frontline.ScriptableData.Variables.ScriptableVariable<string> mediaSocketServerUrl;
    const string mediaSocketServerDefaultUrl = "http://203.0.113.10:8080/socket.io/";
    public class MsgItem
    {
        public string EventName;
        public object[] args;
    }
    /// <summary>
    /// Static and shared by every instance; writers lock the list itself, so any reader draining it
    /// should take the same lock.
    /// </summary>
    public static List<MsgItem> MessageQueue = new List<MsgItem>();
    public static List<MsgItem> VideoMessageQueue = new List<MsgItem>();
    /// <summary>
    /// Socket ids that sent OnUserLeft within roughly the last five seconds; most incoming handlers
    /// drop their messages.
    /// </summary>
    private static HashSet<string> userLeftList = new HashSet<string>();

    public bool UseVideo = false;
    public bool UseAudio = false;

    public event Action OnCaptionsOpened;

    /// <summary>
    /// Wraps the event name and arguments in a MsgItem and appends it under the queue's lock;
    /// nothing goes onto the socket here.
    /// </summary>
    public static void EmitVideoMessage(string EventName, params object[] args)
    {
        MsgItem ms = new MsgItem();
        ms.EventName = EventName;
        ms.args = args;
        lock (VideoMessageQueue)
        {
            VideoMessageQueue.Add(ms);
        }
    }

    public static void EmitMessage(string EventName, params object[] args)
    {
        MsgItem ms = new MsgItem();
        ms.EventName = EventName;
        ms.args = args;
        lock (MessageQueue)
        {
            MessageQueue.Add(ms);
        }
    }

    private void Awake()
    {
        _ = Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Media Socket Server Url", out mediaSocketServerUrl);

        // The setting FRONTLINE_MEDIA_SOCKET_URL points the media socket at another server (this
        // machine, for the runs and tests here).
        mediaSocketServerUrl.Value = Environment.GetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL") ?? mediaSocketServerDefaultUrl;
    }

    /// <summary>
    /// The target user id is put in roomId, so the request goes to that user's own room, which
    /// every client joins with its session id in OnConnected.
    /// </summary>
    public void RequestKeyframeFromUser(string UserId)
    {
        SocketMessage sm = CreateSocketMessage("RequestKeyframe", MessageId.RequestKeyframe);

        sm.roomId = UserId;

        EmitMessage("RequestKeyframe", Newtonsoft.Json.JsonConvert.SerializeObject(sm));
    }

    /// <summary>
    /// Sets the static Instance before joining, so handlers that run after connecting can reach
    /// this object.
    /// </summary>
    public void Init(string Server, string RoomId)
    {
        Instance = this;

        JoinRoom(RoomId, Server);
    }

    /// <summary>
    /// Closes the socket and drops queued and known users; userLeftList is left untouched and
    /// empties on its own timers.
    /// </summary>
    public void OnClose()
    {
        Debug.Log("OnClose");

        if (m_socketManager != null)
            m_socketManager.Close();
        lock (MessageQueue)
        {
            MessageQueue.Clear();
        }
        lock (VideoMessageQueue)
        {
            VideoMessageQueue.Clear();
        }
        ActiveUserList.Clear();
    }

    // *** Meida Main Functions ***

    public SocketMessage CreateSocketMessage(string data, MessageId id)
    {
        var msg = new SocketMessage()
        {
            data = data,
            MessageIdRef = id,
            roomId = ActiveRoom,
            SenderSocketId = ApplicationConfig.SessionId,
            MessageGuid = Guid.NewGuid().ToString(),
            Sender = (AppUserShort)ApplicationConfig.ActiveUser
        };

        return msg;
    }

    public void SendMsg(string msg)
    {
        SocketMessage sm = CreateSocketMessage(msg, MessageId.ChatMessage);

        // Chat is not queued while the room is still the default "TestRoom".
        if (sm.roomId == "TestRoom")
        {
            return;
        }

        EmitMessage("OnRoomMessage", Newtonsoft.Json.JsonConvert.SerializeObject(sm));
    }

    public void SendMsg(string msg, string roomId)
    {
        SocketMessage sm = CreateSocketMessage(msg, MessageId.ChatMessage);

        sm.roomId = roomId;

        EmitMessage("OnRoomMessage", Newtonsoft.Json.JsonConvert.SerializeObject(sm));
    }

    /// <summary>
    /// VideoMessageQueue is cleared first so no queued frames follow the leave notice, which is
    /// sent straight on the socket instead of queued.
    /// </summary>
    public void SendUserLeft()
    {
        VideoMessageQueue.Clear();

        SocketMessage sm = CreateSocketMessage("", MessageId.UserLeft);

        sm.roomId = ActiveRoom;

        m_socketManager.Socket.Emit("OnUserLeft", Newtonsoft.Json.JsonConvert.SerializeObject(sm));
    }

    /// <summary>
    /// Heartbeats are queued like chat; receivers that do not yet know this sender treat the first
    /// one as a join.
    /// </summary>
    public void SendHearBeat()
    {
        SocketMessage sm = CreateSocketMessage("OnHeartbeat", MessageId.HeartBeat);

        sm.roomId = ActiveRoom;

        var smString = Newtonsoft.Json.JsonConvert.SerializeObject(sm);

        EmitMessage("OnHeartbeat", smString);
    }

    // *** Talk Functions ***
    public void SendMsg(byte[] msg)
    {
        List<byte> data = new List<byte>();

        DataMessage dm = new DataMessage();

        dm.sid = ApplicationConfig.SessionId;

        dm.TimeStamp = Time.realtimeSinceStartup;

        byte[] m = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(dm));

        data.AddRange(BitConverter.GetBytes(m.Length));

        data.AddRange(m);

        data.AddRange(msg);

        // The event name carries the room, as in "DataMessage-" plus ActiveRoom.
        EmitMessage("DataMessage-" + ActiveRoom, data.ToArray());
    }

    /// <summary>
    /// Same framing as the overload above, but the event name uses the given room instead of
    /// ActiveRoom.
    /// </summary>
    public void SendMsg(byte[] msg, string roomId)
    {
        List<byte> data = new List<byte>();

        DataMessage dm = new DataMessage();

        dm.sid = ApplicationConfig.SessionId;

        dm.TimeStamp = Time.realtimeSinceStartup;

        byte[] m = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(dm));

        data.AddRange(BitConverter.GetBytes(m.Length));

        data.AddRange(m);

        data.AddRange(msg);

        EmitMessage("DataMessage-" + roomId, data.ToArray());
    }

    /// <summary>
    /// The Auth callback reads the room token from RemoteConnectionManager when the connection
    /// authenticates, so ActiveCallRoom must be set by then; AutoConnect starts the connection as
    /// the manager is built.
    /// </summary>
    public void JoinRoom(string roomId, string Server)
    {
        mediaSocketServerUrl.Value = Server;

        ActiveRoom = roomId;

        BestHTTP.SocketIO3.SocketOptions o = new BestHTTP.SocketIO3.SocketOptions();

        o.ConnectWith = BestHTTP.SocketIO3.Transports.TransportTypes.WebSocket;

        o.AutoConnect = true;// global default is true

        o.Auth = (manager, socket) => new { token = SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom.RoomToken };

        m_socketManager = new BestHTTP.SocketIO3.SocketManager(new Uri(Server), o);

        Debug.Log("Joining Room " + roomId + " on " + Server);

        // Handlers are registered on the new socket right after it is created, before OnConnected
        // can fire.
        SocketEventHandlers();
    }

    /// <summary>
    /// Registers one handler for each incoming event; binary events share the 4-byte-length, JSON,
    /// payload layout built by SendMsg(byte[]).
    /// </summary>
    public void SocketEventHandlers()
    {
        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, byte[]>("GetTexture", (socket, packet, args) =>
        {
            SocketMessage sk = new SocketMessage();

            // The first four bytes give the JSON header length; the texture bytes are everything
            // after that header.
            int jsonLengthbytes = BitConverter.ToInt32(((byte[])args).Take(4).ToArray(), 0);

            byte[] jsonString = ((byte[])args).Skip(4).Take(jsonLengthbytes).ToArray();

            byte[] texturebytes = ((byte[])args).Skip(4 + jsonLengthbytes).ToArray();

            FrameInfo msgg = Newtonsoft.Json.JsonConvert.DeserializeObject<FrameInfo>(System.Text.Encoding.UTF8.GetString(jsonString));

            sk.SenderSocketId = msgg.sid;

            // Frames are dropped for senders who just left, for senders missing from
            // ActiveUserList, and for entries still holding id -2 as set by OnUserjoin.
            if (userLeftList.Contains(sk.SenderSocketId)) { return; }

            ActiveUserList.TryGetValue(sk.SenderSocketId, out var user);

            if (user != null)
            {
                if (user.id == -2)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // The frame id is moved back by one and wraps to MaxFrameCounter below zero: 5 becomes
            // 4, 0 becomes -1 and then MaxFrameCounter.
            msgg.frameId--;

            if (msgg.frameId < 0)
            {
                msgg.frameId = SupportARManager.MaxFrameCounter;
            }

            if (ConferenceApp.Instance)
            {
                ConferenceApp.Instance.OnFrameUpdate(user, texturebytes, msgg.Width, msgg.Height, msgg.frameId, msgg.Rotation, msgg.TimeStamp);
            }
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, byte[]>("OnDataMessage", (socket, packet, args) =>
        {
            int jsonLengthbytes = BitConverter.ToInt32(((byte[])args).Take(4).ToArray(), 0);

            byte[] jsonString = ((byte[])args).Skip(4).Take(jsonLengthbytes).ToArray();

            byte[] data = ((byte[])args).Skip(4 + jsonLengthbytes).ToArray();

            var dmsg = Newtonsoft.Json.JsonConvert.DeserializeObject<DataMessage>(System.Text.Encoding.UTF8.GetString(jsonString));

            // check if sender is me
            if (dmsg.sid == ApplicationConfig.SessionId) { return; }

            var msg = new SocketMessage();

            msg.SenderSocketId = dmsg.sid;

            if (userLeftList.Contains(msg.SenderSocketId)) { return; }

            // An unknown sender is registered as joined here before the lookup, so the event
            // carries a connection when an active call room exists.
            CheckIfUserExists(msg);

            ActiveUserList.TryGetValue(msg.SenderSocketId, out var user);

            DataMessageEventArgs obj = new DataMessageEventArgs(user, data, true);

            obj.TimeStamp = dmsg.TimeStamp;

            if (ConferenceApp.Instance)
            {
                ConferenceApp.Instance.Call_CallEvent(obj);
            }
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>("OnRoomMessage", (socket, packet, args) =>
        {
            SocketMessage msg = GetSocketMessage(args);

            if (userLeftList.Contains(msg.SenderSocketId)) { return; }
            // check if sender is not me
            if (msg.SenderSocketId == ApplicationConfig.SessionId) { return; }

            CheckIfUserExists(msg);

            ActiveUserList.TryGetValue(msg.SenderSocketId, out var user);

            MessageEventArgs obj = new MessageEventArgs(user, msg.data, true);

            if (ConferenceApp.Instance)
            {
                ConferenceApp.Instance.Call_CallEvent(obj);
            }
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>("OnShareScreenStarted", (socket, packet, args) =>
        {
            SocketMessage msg = GetSocketMessage(args);

            if (userLeftList.Contains(msg.SenderSocketId)) { return; }

            if (msg.SenderSocketId == ApplicationConfig.SessionId) { return; }

            CheckIfUserExists(msg);

            ActiveUserList.TryGetValue(msg.SenderSocketId, out var user);

            // The local desktop feed is selected again only when a screen share is running here
            // and the virtual camera is sending it.
            if (ScreenShareManager.Instance != null && ScreenShareManager.IsActiveScreenShare && VirtualCamera.Instance.IsScreenShare)
            {
                RemoteFeedManager.Instance.OnDeviceSelected(0, FeedType.Desktop);
            }

            // The toast is shown even when the sender's lookup failed.
            MaterialUI.ToastManager.Show(msg.Sender.Name + ": Shares screen", null);
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>("RequestKeyframe", (socket, packet, args) =>
        {
            SocketMessage msg = GetSocketMessage(args);

            if (userLeftList.Contains(msg.SenderSocketId)) { return; }
            // check if sender is not me
            if (msg.SenderSocketId == ApplicationConfig.SessionId) { return; }

            // A keyframe request makes the local virtual camera force a keyframe, whatever user
            // sent it.
            if (VirtualCamera.Instance)
            {
                VirtualCamera.Instance.ForceKeyframe();
            }
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>("OnUserLeft", (socket, packet, args) =>
        {
            SocketMessage msg = GetSocketMessage(args);

            if (msg.SenderSocketId == ApplicationConfig.SessionId) { return; }

            // The sender is muted first so its in-flight messages are dropped while its rooms are
            // left.
            AddLeftUser(msg.SenderSocketId);

            LeaveRoom("dynamic" + msg.SenderSocketId + "High");

            // Leaves "dynamic"+id+"High" and then one room for each RequestedRes name after index
            // 0, for example "dynamic"+id+q[1].
            string[] q = Enum.GetNames(typeof(ConferenceApp.RequestedRes));

            for (int v = 1; v < q.Length; v++)

            {
                LeaveRoom("dynamic" + msg.SenderSocketId + q[v]);
            }

            // The lookup runs after the mute so the CallEnded event can carry the departing user's
            // connection.
            CheckIfUserExists(msg);

            ActiveUserList.TryGetValue(msg.SenderSocketId, out var user);

            CallEndedEventArgs obj = new CallEndedEventArgs(user);

            if (ConferenceApp.Instance)
            {
                ConferenceApp.Instance.Call_CallEvent(obj);
            }
        });

        m_socketManager.Socket.On(BestHTTP.SocketIO3.SocketIOEventTypes.Disconnect, () =>
        {
            Debug.LogWarning("Socket Disconnected");

            // Only the flag is reset here; no reconnect is attempted in this handler.
            IsConnected = false;
        });

        m_socketManager.Socket.On(BestHTTP.SocketIO3.SocketIOEventTypes.Error, () =>
        {
            Debug.LogError("Socket Error");

            IsConnected = false;
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.SocketManager, BestHTTP.SocketIO3.Socket, string>("OnHeartbeat", (socket, packet, args) =>
        {
            SocketMessage msg = GetSocketMessage(args);

            if (userLeftList.Contains(msg.SenderSocketId)) { return; }

            // check if sender is not me
            if (msg.SenderSocketId == ApplicationConfig.SessionId) { return; }

            CheckIfUserExists(msg);

            ActiveUserList.TryGetValue(msg.SenderSocketId, out var user);

            if (ConferenceApp.Instance)
            {
                ConferenceApp.Instance.OnHeartBeat(user);
            }
        });

        m_socketManager.Socket.On<BestHTTP.SocketIO3.Events.ConnectResponse>(BestHTTP.SocketIO3.SocketIOEventTypes.Connect, OnConnected);
    }

    /// <summary>
    /// Marks the id as left and schedules its removal after 5 seconds, so the same id can send
    /// again after that window.
    /// </summary>
    private void AddLeftUser(string senderSocketId)
    {
        userLeftList.Add(senderSocketId);
        SELVEVIK.Tools.Functions.instance.CallInXSecs(5f, () =>
        {
            userLeftList.Remove(senderSocketId);
        });
    }

    /// <summary>
    /// Does nothing unless RemoteConnectionManager exists and has an active call room; otherwise an
    /// unknown sender becomes a join.
    /// </summary>
    private void CheckIfUserExists(SocketMessage s)
    {
        if (!SELVEVIK.Singleton<RemoteConnectionManager>.HasInstance || SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveCallRoom == null)
        {
            return;
        }

        // If we don't have the user in the current room user list, treat the message as a user join
        if (!ActiveUserList.ContainsKey(s.SenderSocketId))
        {
            OnUserjoin(s);
        }
    }

    /// <summary>
    /// Queues joins for this session's own room, where targeted messages such as RequestKeyframe
    /// arrive, and then for the active room.
    /// </summary>
    private void OnConnected(BestHTTP.SocketIO3.Events.ConnectResponse obj)
    {
        IsConnected = true;

        Debug.Log("SID " + ApplicationConfig.SessionId);

        JoinRoom(ApplicationConfig.SessionId);

        JoinRoom(ActiveRoom);

        // The session id is reused as the socket id elsewhere in the app.
        SELVEVIK.Static.ApplicationConfig.SocketID = ApplicationConfig.SessionId;

        if (remoteSupportVideos != null)
        {
            foreach (var v in remoteSupportVideos.Value)
            {
                v.SubscribeToRoom(true);
            }
        }

        if (ConferenceApp.Instance)
        {
            ConferenceApp.Instance.IsConnected = true;
        }

        if (SupportARManager.Instance)
        {
            SupportARManager.Instance.OnFrameUpdate(true);
        }
    }

    public void OnUserjoin(SocketMessage joinMessage)
    {
        // A sender already in the list is skipped, so repeated joins fire only one CallAccepted
        // event.
        if (ActiveUserList.ContainsKey(joinMessage.SenderSocketId))
        {
            return;
        }

        // The new connection gets id -2; GetTexture drops frames for entries that keep this id.
        var args = new CallAcceptedEventArgs(new ConnectionId(joinMessage.SenderSocketId, -2));

        lock (ActiveUserList)
        {
            Debug.Log("---> Adding sender id " + joinMessage.SenderSocketId);

            ActiveUserList.Add(joinMessage.SenderSocketId, args.ConnectionId);
        }

        if (ConferenceApp.Instance)
        {
            ConferenceApp.Instance.Call_CallEvent(args);
        }

        Debug.Log("--->XXXXX addeeded  sender id " + joinMessage.SenderSocketId + " : " + ActiveUserList.Count);
    }

    /// <summary>
    /// Removes the id if present; a missing id is ignored.
    /// </summary>
    public void RemoveUser(string id)
    {
        if (ActiveUserList.ContainsKey(id))
        {
            ActiveUserList.Remove(id);
        }
    }

    public int GetNumberOfActiveUsers()
    {
        return ActiveUserList.Count;
    }

    /// <summary>
    /// The join request is queued, not sent, and reaches the server only when the queue is drained.
    /// </summary>
    public void JoinRoom(string r)
    {
        Debug.Log("Joining Room " + r);

        EmitMessage("JoinRoom", r);
    }

    public void LeaveRoom(string r)
    {
        Debug.Log("Leave Room " + r);

        EmitMessage("LeaveRoom", r);
    }

    /// <summary>
    /// Deserializes the JSON string; callers read SenderSocketId at once, so a null result would
    /// throw in them.
    /// </summary>
    public SocketMessage GetSocketMessage(string s)
    {
        SocketMessage msg2 = Newtonsoft.Json.JsonConvert.DeserializeObject<SocketMessage>(s);

        return msg2;
    }
}
