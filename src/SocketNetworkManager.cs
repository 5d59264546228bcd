/*
 * Keeps one Socket.IO connection over WebSocket, publishes its socket and connected state through
 * scriptable variables, and relays messages both ways. Outgoing emits arrive through the
 * socketEmitAll listener, and incoming room messages go to the static events and the scriptable
 * invoker. Start sets the singleton and the listener, may open the socket, and queues the active
 * user's room. JoinRoom records rooms so that the "connect" handler can announce the user and
 * rejoin every stored room on each connect. InitiateSocket creates the manager before
 * SocketEventHandlers attaches handlers to it, and that order is required.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Socket = BestHTTP.SocketIO.Socket;
using SELVEVIK.Static;

/// <summary>
/// A negative order makes Unity run this Start before scripts at the default order, so Instance is
/// assigned before their Start methods read it.
/// </summary>
[DefaultExecutionOrder(-100)]
public class SocketNetworkManager : MonoBehaviour
{
	public static SocketNetworkManager Instance;
	/// <summary>
	/// This field is static, so each InitiateSocket call replaces the manager that every emit path
	/// here uses.
	/// </summary>
	public static SocketManager m_socketManager;
	public string SocketLinkEnding = "/socket.io/";
    
	public string SocketTestLink => ApplicationConfig.SocketServerEndPoint; 	
	public AuthenticationMsg AuthenticationMsg;

	/// <summary>
	/// If this is false, some other code must call InitiateSocket; until then emits from
	/// socketEmitAll are dropped.
	/// </summary>
	public bool InitiateSocketOnStart;
	/// <summary>
	/// Only the "connect" handler sets this true, and the error handlers clear it; JoinRoom checks
	/// it to choose between emitting now and deferring to the connect handler.
	/// </summary>
	public bool isConnected;	
	
	[Header("Scriptable Variables")]
	[SerializeField] private ScriptableVariable<Socket> activeSocket;
	[SerializeField] private ScriptableVariable<bool> isSocketConnected;

	[Header("Scriptable Events")]
	[SerializeField] private ScriptableEventListener<string, object[]> socketEmitAll;
	[SerializeField] private ScriptableEventInvoker<Socket, string> onSocketMessageReceived;
	[SerializeField] private ScriptableEventInvoker onSocketConnected;
	 
	public bool IsInitiating = false;
	
    /// <summary>
    /// Holds the rooms requested so far, with no duplicates, so the connect handler can rejoin them
    /// after a first connect or a reconnect.
    /// </summary>
    public List<string> JoinedRooms = new List<string>();

    private void Start()	 
	{
		Instance = this;
		InitScriptableEvents();
		if (InitiateSocketOnStart)
		{
			InitiateSocket();
		}
		
        // The user's own id is queued as a room even when the socket isn't opened here, so it is
        // joined whenever a connection is made.
        JoinRoom(ApplicationConfig.ActiveUser.id);
        
	}
    private void OnDestroy()
	{
		ClearScriptableEvents();
		// Clears the shared variable so its readers no longer get this manager's socket.
		activeSocket.Value = null;
	}
	private void InitScriptableEvents()
	{
		socketEmitAll += OnEmitAllEventReceived;
	}
	private void ClearScriptableEvents()
	{
		socketEmitAll -= OnEmitAllEventReceived;
	}

	private void OnEmitAllEventReceived(string key, object[] args)
	{
		// The null-conditional makes this a silent no-op before InitiateSocket has run.
		m_socketManager?.EmitAll(key, args);
	}

   
    
    public void InitiateSocket()
	{
		if (IsInitiating && isConnected)
		{
			return;
		}
		// Stays true until the connect handler or an error handler resets it.
		IsInitiating = true;
		m_socketManager = new SocketManager(new Uri(SocketTestLink), new SocketOptions
		{
			ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket,
			AutoConnect = true,
		});
		activeSocket.Value = m_socketManager.Socket;
		SocketEventHandlers();
        OnSocketInitiated?.Invoke();
	}
    
    public void JoinRoom(string roomId)
    {
        // Duplicate ids are ignored; while disconnected the id is only stored and emitted later by
        // the connect handler.
        if (!JoinedRooms.Contains(roomId))
        {
            JoinedRooms.Add(roomId);
            if (isConnected)
            {
                m_socketManager.EmitAll("JoinRoom",roomId);
            }
        }

    }
    public void OnCloseSocket()
	{
		m_socketManager?.Close();
	}
	private void OnApplicationQuit()
	{
		OnCloseSocket();
	}
	
	
	#region SampleData Service

	public delegate void OnMessageEvent(Socket s, string msg);

	public static event OnMessageEvent OnMessage;

	public delegate void OnSocketConnectedEvent();

	public static event OnSocketConnectedEvent OnSocketInitiated;

	public static event OnSocketConnectedEvent OnSocketConnected;
	
	/// <summary>
	/// The Change Name entry in the inspector context menu calls this, and it sends a
	/// ChangeUserName message to the active user's room; m_socketManager must already exist.
	/// </summary>
	[ContextMenu("Change Name")]
	public void SentTestNameChange()
	{
		var testMessage = new SocketMessage();
		testMessage.roomId = ApplicationConfig.ActiveUser.id;
		testMessage.MessageIdRef = MessageId.ChangeUserName;

		testMessage.data = "Sam ";
		
		m_socketManager.EmitAll("RoomMessage",JsonConvert.SerializeObject(testMessage));
	}
	#endregion

	public void SocketEventHandlers()
	{
		m_socketManager.Socket.On("reconnect_attempt", delegate(Socket socket, Packet packet, object[] args)
		{
			Debug.LogWarning("Socket reconnect");
			Debug.Log(args);
		
		});
		// All three error handlers clear both flags, so the guard in InitiateSocket lets a new
		// attempt through.
		m_socketManager.Socket.On(SocketIOEventTypes.Error, delegate(Socket socket, Packet packet, object[] args)
		{
			IsInitiating = false;
			isConnected = false;
			isSocketConnected.Value = false;
			Debug.LogError("Socket error1 "+ this.name.ToString()+"  "+ this.gameObject.scene.name);
			Debug.Log(args);
		
		});
		m_socketManager.Socket.On("error", delegate(Socket socket, Packet packet, object[] args)
		{
			IsInitiating = false;
			isConnected = false;
			isSocketConnected.Value = false;
			Debug.LogError("Socket error2 "+ this.name.ToString()+"  "+ this.gameObject.scene.name);
			Debug.Log(args);
		
		});
		m_socketManager.Socket.On("connection-error", delegate(Socket socket, Packet packet, object[] args)
		{
			IsInitiating = false;
			isConnected = false;
			isSocketConnected.Value = false;
			Debug.LogError("Socket Connection error "+ this.name.ToString() +"  "+ this.gameObject.scene.name);
			Debug.Log(args);
		
		});
		m_socketManager.Socket.On("connect", delegate(Socket socket, Packet packet, object[] args)
		{
			Debug.Log("Socket connected ");
			IsInitiating = false;
			isConnected = true;
			isSocketConnected.Value = true;
			OnSocketConnected?.Invoke();
			onSocketConnected.Invoke();
			
			// This runs on every connect, including reconnects: the user id is sent first, then
			// each stored room is rejoined.
			m_socketManager.EmitAll("initiate user", ApplicationConfig.ActiveUser.id);
			
			foreach (string id in JoinedRooms)
			{
				m_socketManager.EmitAll("JoinRoom",id);
			}
			
			
			Debug.Log("connect");
		});

		m_socketManager.Socket.On("new_user_connected", delegate(Socket socket, Packet packet, object[] args)
		{
		});
		
		m_socketManager.Socket.On("EditorMessage", delegate(Socket socket, Packet packet, object[] args)
		{
			SocketMessage socketMessage = JsonConvert.DeserializeObject<SocketMessage>(args[0].ToString());
			if (socket.Id == socketMessage.SenderSocketId)
			{
				return;
			}
		
			var messageId = socketMessage.MessageIdRef;
		});

		m_socketManager.Socket.On("RoomMessage", delegate(Socket socket, Packet packet, object[] args)
		{
			// The raw payload reaches both sets of listeners before the sender check, so they also
			// see messages this socket sent.
			OnMessage?.Invoke(socket, args[0].ToString());
			onSocketMessageReceived.Invoke(socket, args[0].ToString());
			SocketMessage socketMessage = JsonConvert.DeserializeObject<SocketMessage>(args[0].ToString());
			// A message whose SenderSocketId equals this socket's id isn't applied again here.
			if (socket.Id == socketMessage.SenderSocketId)
			{
				return;
			}
		
			var messageId = socketMessage.MessageIdRef;
			switch (messageId)
			{
				//UserNameChange
				case MessageId.ChangeUserName:
					ApplicationConfig.ActiveUser.Name = socketMessage.data;
					ApplicationConfig.ActiveUser.LastName = "";
					SELVEVIK.Static.ApplicationConfig.ActiveUser.Name = socketMessage.data;
					SELVEVIK.Static.ApplicationConfig.ActiveUser.LastName = "";
					break;
				case MessageId.SyncData:
					// A SyncData payload is handed to ISyncDataExt.LoadSyncData as the raw data
					// string.
					ISyncDataExt.LoadSyncData(socketMessage.data);
					break;
			}
		});
		m_socketManager.Socket.On("VirtualRoomEvent", delegate(Socket socket, Packet packet, object[] args)
		{
			// These payloads go only to the scriptable invoker, with no sender filtering and no
			// OnMessage call.
			onSocketMessageReceived.Invoke(socket, args[0].ToString());
		});
		
		
	}
}
