/*
 * Joins a socket-based immersive room and relays sync data between this client and the others in
 * it. Start waits until isImmersiveRoomOpen is true, then InitSocketConnection runs Init either at
 * once or on the next socket-connected event. Init joins the room, announces the user, subscribes
 * to local sync and incoming messages, and starts a heartbeat. Outgoing data goes SendSyncData →
 * EmitAll → socketEmitAll as a JSON SocketMessage. Incoming text goes GetSocketMessage →
 * ParseSocketMessage → ValidateMessage, and only messages from other sockets are loaded. OnDestroy
 * emits LeaveRoom and removes the subscriptions.
 */
using BestHTTP.SocketIO;
using Frontline.Data;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using System;
using UnityEngine;

public class ImmersiveRoomSocketNetworkController : MonoBehaviour
{
	[Header("Scriptable Variables")]
	[SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
	[SerializeField] private ScriptableVariable<AppUser> activeUser;
	[SerializeField] private ScriptableVariable<string> deviceGUID;
	[SerializeField] private ScriptableVariable<Socket> activeSocket;
	[SerializeField] private ScriptableVariable<bool> isSocketConnected;
	[SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;

	[Header("Scriptable Events")]
	[SerializeField] private ScriptableEventInvoker<string, object[]> socketEmitAll;
	[SerializeField] private ScriptableEventListener<Socket, string> onSocketMessageReceived;
	[SerializeField] private ScriptableEventListener onSocketConnected;
	[SerializeField] private ScriptableEventListener<ISyncData> syncLocalDataEvent;
	[SerializeField] private ScriptableEventListener onExitDigitalTwin;

	/// <summary>
	/// Event name for every sync message; joining and leaving use their own keys, "JoinRoom" and
	/// "LeaveRoom".
	/// </summary>
	private const string SocketKey = "VirtualRoomEvent";

	private void Start()
	{
		// The loader opens the room once this scene has loaded, after this Start; the join waits
		// for it, as the messages sent while the room is closed are dropped.
		this.After(() => isImmersiveRoomOpen.Value).Call(InitSocketConnection);

		// Subscribed in Start rather than in Init, so the leave handler is in place even if the
		// socket never connects.
		onExitDigitalTwin += SendLeaveRoomData;
	}

	private void OnDestroy()
	{
		// Emitted straight through EmitAll, so unlike SendSyncData it is not gated on
		// isImmersiveRoomOpen.
		EmitAll("LeaveRoom", currentImmersiveRoomProperties.Value.RoomId);

		syncLocalDataEvent -= SendSyncData;
		onSocketMessageReceived -= OnSocketMessageReceivedHandler;
		
		onExitDigitalTwin -= SendLeaveRoomData;
	}

	private void SendLeaveRoomData()
	{
		RemoteConnectionInterface.Instance.LeaveRoom();
		
		SendSyncData(new LeaveImmersiveRoomMessage(activeUser.Value));
	}

	private void InitSocketConnection()
	{
		if (isSocketConnected.Value)
		{
			Init();
		}
		else
		{
			onSocketConnected += Init;
		}
	}

	private void Init()
	{
		// Removing itself means a later connected event cannot join again, re-add the handlers
		// twice or start a second heartbeat.
		onSocketConnected -= Init;

		JoinRoom();

		// Sent after JoinRoom, so the announcement carries the roomId that was just joined.
		SendSyncData(new JoinImmersiveRoomMessage(activeUser.Value));

		syncLocalDataEvent += SendSyncData;
		onSocketMessageReceived += OnSocketMessageReceivedHandler;

		// Sending a heartbeat every 15 seconds to keep the connection alive
		InvokeRepeating(nameof(SendHeartBeat), 15, 15); 
	}

	private void JoinRoom()
	{
		string name = currentImmersiveRoomProperties.Value.RoomName;
		string roomId = currentImmersiveRoomProperties.Value.RoomId;
		var owner = currentImmersiveRoomProperties.Value.Owner;

		EmitAll("JoinRoom", currentImmersiveRoomProperties.Value.RoomId);
		
		RemoteConnectionInterface.Instance.JoinRoom(currentImmersiveRoomProperties.Value.RoomId);

		RemoteConnectionManager.Instance.JoinImmersiveRoom(name, roomId, owner);
	}

	private void SendHeartBeat() => SendSyncData(new ImmersiveRoomHeartBeat(activeUser.Value));

	private void SendSyncData(ISyncData data)
	{
		// While the room is closed, every sync message is dropped, heartbeats included.
		if (!isImmersiveRoomOpen.Value)
		{
			return;
		}

		// Each payload is serialized twice: data.ToJson() becomes a string field, and the whole
		// envelope is then serialized again by JsonConvert.
		var socketMessage = new SocketMessage
		{
			Sender = (AppUserShort)activeUser.Value,
			SenderSocketId = activeSocket.Value.Id,
			data = data.ToJson(),
			roomId = currentImmersiveRoomProperties.Value.RoomId
		};

		// The device id is set on the Sender produced by the cast, after the object initializer
		// has run.
		socketMessage.Sender.DeviceGuid = deviceGUID.Value;

		EmitAll(SocketKey, JsonConvert.SerializeObject(socketMessage));
	}

	private void EmitAll(string key, params object[] args) => socketEmitAll.Invoke(key, args);

	/// <summary>
	/// A failed parse is only logged; a parsed message goes on to ParseSocketMessage.
	/// </summary>
	private void OnSocketMessageReceivedHandler(Socket socket, string dataAsString) 
		=> GetSocketMessage(dataAsString)
		.Match(socketMessage => { 
			ParseSocketMessage(socket, socketMessage);
		}, Debug.LogError);
	

    private void ParseSocketMessage(Socket socket, SocketMessage socketMessage)
    {
		ValidateMessage(socket, socketMessage).Do(data => {
	        data.LoadSyncData();
		});	
    }

    private Option<string> ValidateMessage(Socket socket, SocketMessage socketMessage)
    {
	    // A message whose SenderSocketId equals the receiving socket's Id came from this client,
	    // so it yields None and is not loaded back.
	    return socketMessage.SenderSocketId != socket.Id ? socketMessage.data : Option.None;
    }

    private Result<SocketMessage, Exception> GetSocketMessage(string dataAsString)
    {
	    try
	    {
		    SocketMessage socketMessage = JsonConvert.DeserializeObject<SocketMessage>(dataAsString);
		    
		    // Newtonsoft returns null without throwing for a JSON literal null, so that case is
		    // turned into an error here.
		    return socketMessage == null ?
			    new NullReferenceException("SocketMessage is null") : 
			    socketMessage;
	    }
	    catch (Exception e)
	    {
		    // Any deserialization failure is wrapped, with the original exception kept as the
		    // inner exception.
		    return new Exception("Failed to deserialize SocketMessage", e);
	    }
    }
}
