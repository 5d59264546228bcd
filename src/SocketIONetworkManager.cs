/*
 * Opens one Socket.IO connection to ApplicationConfig.SocketServerEndPoint, passing the
 * application token as a query parameter and connecting automatically, then logs connect,
 * reconnect and error events. The connection is kept in a static SocketManager that Emit sends
 * through, so InitiateSocket must run before any Emit. SocketMessage and AuthenticationMsg are
 * serializable payload shapes with default field values.
 */
#define SOCKET_IO_DEBUG

using System;

using UnityEngine;

using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using PlatformSupport.Collections.ObjectModel;
using Newtonsoft.Json;
using Frontline;
using SELVEVIK.Static;



public class SocketIONetworkManager : MonoBehaviour
{
    public bool DebugLog = false;
    class AuthenticateMessage
    {
        public string token;
    }

    /// <summary>
    /// Static, so every instance and the static Emit share one connection, and each InitiateSocket
    /// call replaces it with a new one.
    /// </summary>
    public static SocketManager SocketManager;

    public void InitiateSocket()
    {
        if (DebugLog)
        {
            Debug.Log("Initiating Socket");
        }
        SocketOptions options = new SocketOptions();
        options.AutoConnect = true;
        // The token goes in the connection query rather than in a message, so it travels with the
        // connection request itself.
        ObservableDictionary<string, string> query = new ObservableDictionary<string, string>
        {
            { "token", ApplicationConfig.ApplicationToken }
        };
        options.AdditionalQueryParams = query;
        SocketManager = new SocketManager(new System.Uri(ApplicationConfig.SocketServerEndPoint), options);
        // Handlers are registered before Open, which starts the connection, so the first connect
        // and error events already have handlers.
        SocketManager.Socket.On(SocketIOEventTypes.Connect, OnConnect);
        SocketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
        SocketManager.Socket.On(SocketIOEventTypes.Error, OnError);
        SocketManager.Socket.On("error", OnGeneralError);
        SocketManager.Socket.On("connection-error", OnGeneralError);
        SocketManager.Open();
    }
    void OnGeneralError(Socket socket, Packet packet, object[] args)
    {
    }
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        // The first argument is read as the error; internal and server errors log only when
        // DebugLog is on, while an exception in an event handler always logs a warning.
        Error error = args[0] as Error;
        switch (error.Code)
        {
            case SocketIOErrors.Internal:
                if (DebugLog)
                {
                    Debug.Log("Internal error! Message: " + error.Message);
                }
                break;
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;
            default:
                if (DebugLog)
                {
                    Debug.Log("Server error! Message: " + error.Message);
                }
                break;
        }
    }
    void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        if (DebugLog)
        {
            Debug.Log("Reconnect Attempt");
        }
    }

    void OnConnect(Socket socket, Packet packet, object[] args)
    {
        if (DebugLog)
        {
            Debug.Log("Socket Connected");
        }
    }

    public static void Emit(string route, object request)
    {
        // Logs every emit regardless of DebugLog.
        Debug.Log($"\nEmitting '{route}', {request}");
        SocketManager.Socket.Emit(route, request);
    }


    public void Print(Socket socket, Packet packet, object[] args)
    {
        if (DebugLog)
        {
            Debug.Log("Received - " + args[0]?.ToString());
        }
    }

}

[Serializable]
public class SocketMessage
{
    /// <summary>
    /// Fields default to empty strings and nulls, so a message built without them still serializes
    /// with those values.
    /// </summary>
    public string roomId = "";
    public string data = "";
    public string SenderSocketId = "";

    public string MessageGuid = "";
    public MessageId? MessageIdRef = null;

    public SELVEVIK.Data.Users.AppUserShort Sender = null;

}

[Serializable]
public class AuthenticationMsg
{
    public string id = "10";
    public string token = "10";
    public string roomId = "10";
}
