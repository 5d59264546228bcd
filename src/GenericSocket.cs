/*
 * Connects to the configured Socket.IO server over WebSocket, joins one room and sends every
 * payload under a single event name. The constructor opens the connection at once, and on connect
 * the client emits JoinRoom with the room id. Outgoing data is wrapped in GenericSocketData with
 * sender and recipient ids and sent as a JSON string. Incoming strings are parsed back and
 * filtered by sender and recipients, and only the inner data reaches the onEvent callback.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GenericSocket
{
    public SocketManager socketManager;
    public string roomId;

    public UnityAction<object> onEvent;
    private bool sendToSelf;

    private string eventName = "VirtualRoomEvent";
    private string SocketTestLink { get { return SELVEVIK.Static.ApplicationConfig.SocketServerEndPoint; } }

    public GenericSocket(string roomId, UnityAction<object> onEvent, bool sendToSelf = false)
    {
        this.roomId = roomId;
        this.onEvent = onEvent;
        this.sendToSelf = sendToSelf;

        InitiateSocket();
    }

    public void InitiateSocket()
    {
        Debug.Log("start generic socket on " + SocketTestLink + ", room " + roomId);
        {
            socketManager = new SocketManager(new Uri(SocketTestLink), new SocketOptions()
            {
                ConnectWith = TransportTypes.WebSocket,
                AutoConnect = true
            });
        }

        socketManager.Socket.On(SocketIOEventTypes.Connect, OnConnect);
        socketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
        socketManager.Socket.On(SocketIOEventTypes.Error, OnError);
        socketManager.Socket.On("error", OnGeneralError);
        socketManager.Socket.On("connection-error", OnGeneralError);


        // Every message for the room arrives through this one event, and the GenericSocketData
        // fields decide who it is for.
        socketManager.Socket.On(eventName, OnEvent);

        socketManager.Open();
    }

    private void OnConnect(Socket socket, Packet packet, object[] args)
    {
        Debug.Log("Socket Connected " + socket.Id);
        socketManager.EmitAll("JoinRoom", roomId);
    }

    private void OnGeneralError(Socket socket, Packet packet, object[] args)
    {
        Debug.LogError("Socket Error - " + args[0]);
    }

    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        Error error = args[0] as Error;

        switch (error.Code)
        {
            case SocketIOErrors.Internal:
                Debug.Log("Internal error! Message: " + error.Message);
                break;
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;
            default:
                Debug.Log("Server error! Message: " + error.Message);
                break;
        }
    }

    void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnect Attempt");
    }

    public void OnEvent(Socket socket, Packet packet, object[] args)
    {
        // Newtonsoft turns the untyped data field into JSON tokens such as JObject, so onEvent
        // receives tokens rather than the sender's original type.
        var netData = JsonConvert.DeserializeObject<GenericSocketData>(args[0].ToString());

        if (IsSocketAdressedToMe(netData))
        {
            onEvent.Invoke(netData.data);
        }
    }

    private bool IsSocketAdressedToMe(GenericSocketData data)
    {
        //is addressed to the current room, not sent from ourselves and addressed to me or to everyone
        return (sendToSelf || socketManager.Socket.Id != data.senderId) &&
            (data.sendToIds.Count==0 || data.sendToIds.Contains(socketManager.Socket.Id)) ;
    }

    public void SendEvent(object data, List<string> sendToIds = null)
    {
        if (socketManager != null)
        {
            GenericSocketData netData = new GenericSocketData();
            netData.roomId = roomId;
            netData.senderId = socketManager.Socket.Id;
            // When sendToIds is null the empty default list stays in place, and receivers treat an
            // empty list as addressed to everyone.
            if(sendToIds!=null)
                netData.sendToIds=sendToIds;
            netData.data = data;

            // The payload is serialized here, so receivers must parse the string, as OnEvent does.
            socketManager.Socket.Emit(eventName, JsonConvert.SerializeObject(netData));
        }
    }

    public void Disconnect()
    {
        socketManager.Close();

    }
}
