/*
 * Runs a chat session over a shared Socket.IO socket. OpenChat waits for the socket to open, then
 * OnOpen registers the initiateConversation handler, starts a timeout and emits a request that
 * either reopens a conversation by GUID or creates one with the other user. When the server
 * replies, OnConnectedToChat stores the GUID, subscribes to new-message and connectivity events,
 * and starts polling connectivity every CheckOtherUserConnection seconds. Each request has a
 * coroutine that reports failure to ChatManager if no reply arrives in time, and the reply handler
 * stops it. The Coroutine fields keep handles so one coroutine or handler can cancel another, and
 * LeaveChat stops them all.
 */
using BestHTTP.JSON;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using SELVEVIK.Static;

public class ChatSocketManager : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait for a reply to initiateConversation or GetOlderMessages before reporting
    /// failure.
    /// </summary>
    [SerializeField]
    public float TimeoutWaitTime = 1f;
    /// <summary>
    /// Seconds between the connectivity requests sent by CheckOtherUserConnectivity.
    /// </summary>
    [SerializeField]
    public float CheckOtherUserConnection = 1f;
    /// <summary>
    /// Seconds OpenChat waits for the socket to open before giving up.
    /// </summary>
    [SerializeField]
    public float WaitForSocketInit = 1f;

    /// <summary>
    /// Handle of the initiateConversation timeout, stopped by OnConnectedToChat or LeaveChat.
    /// </summary>
    Coroutine TimeOutCoroutine;
    Coroutine CheckConnectivityCoroutine;
    /// <summary>
    /// WaitForSocket (deadline) and CheckSocket (poller) race each other, and whichever finishes
    /// first stops the other.
    /// </summary>
    Coroutine WaitForSocket;
    Coroutine CheckSocket;
    Coroutine GetOlderMessagesCoroutine;

    public void OpenChat()
    {
        if (SocketIONetworkManager.SocketManager.Socket.IsOpen)
        {
            OnOpen();
        }
        else
        {
            // WaitForSocket is assigned first because Unity runs CheckSocketCoroutine up to its
            // first yield inside StartCoroutine, and that pass may already call
            // StopCoroutine(WaitForSocket).
            WaitForSocket = StartCoroutine(WaitForSocketCoroutine());
            CheckSocket = StartCoroutine(CheckSocketCoroutine());
        }
    }

    void OnOpen()
    {
        // The handler and the timeout are set up before the emit, so they are already in place
        // when the reply arrives.
        SocketIONetworkManager.SocketManager.Socket.On("fromServer/initiateConversation", OnConnectedToChat);
        TimeOutCoroutine = StartCoroutine(WaitForOnConnectedToChat());

        var data = ChatManager.Instance.Conversation.ConversationGuid;
        string EmitData;

        // An empty GUID means there is no conversation yet, so the server is asked to create one
        // with the other user as the only recipient; otherwise the existing GUID is sent.
        if (data.IsNullOrEmpty())
        {
	    var d = new InitiateConversationWithUserRequest
            {
                db = ApplicationConfig.ActiveDomain,
                recipients = new List<string>
                { ChatManager.Instance.Conversation.GetOtherUser().id }
            };

            EmitData = JsonConvert.SerializeObject(d);
        }
        else
        {
            var d = new InitiateConversationRequest
            {
                db = ApplicationConfig.ActiveDomain,
                ConversationGuid = data
            };

            EmitData = JsonConvert.SerializeObject(d);
        }

        SocketIONetworkManager.Emit("toServer/initiateConversation", EmitData);
    }

    /// <summary>
    /// args[0] holds the InitiateConversationResponse JSON, and its ToString() text is
    /// deserialized.
    /// </summary>
    void OnConnectedToChat(Socket socket, Packet packet, object[] args)
    {
        if (args == null)
        {
            OnFailedToConnectToChat("args is null");
            return;
        }

        StopCoroutine(TimeOutCoroutine);

        Debug.Log("Connected to Chat");
        Debug.Log(args[0]);

        var response = JsonConvert.DeserializeObject<InitiateConversationResponse>(args[0].ToString());

        // Send uses the stored GUID, so messages can only be sent after this runs.
        ChatManager.Instance.Conversation.ConversationGuid = response.ConversationGuid;

        SocketIONetworkManager.SocketManager.Socket.On("fromServer/addMessage", OnMessageAdded);

        // The lambda reads only IsConnected from the first argument and passes it straight to
        // ChatManager.
        SocketIONetworkManager.SocketManager.Socket.On("fromServer/CheckConnectivity", (s, p, a) =>
        {
            ChatManager.Instance.SetConnectivity(JsonConvert.DeserializeObject<CheckConnectivityResponse>(a[0].ToString()).IsConnected);
        });
        // Unity runs the polling loop up to its first wait inside StartCoroutine, so the first
        // connectivity request is emitted here.
        CheckConnectivityCoroutine = StartCoroutine(CheckOtherUserConnectivity());

        ChatManager.Instance.OnConnectedToChat(response.lastMessages, response.ConversationGuid);
        // The initial connectivity comes from userStates in the same response, before any poll is
        // answered.
        ChatManager.Instance.SetConnectivity(GetOtherUserConnectivity(response.userStates));
    }

    void OnFailedToConnectToChat(string message)
    {
        Debug.LogError(message);
        ChatManager.Instance.OnFailedToConnect();
    }

    /// <summary>
    /// Emits with no handler or timeout of its own.
    /// </summary>
    public void Send(string message)
    {
        var request = new AddMessageRequest
        {
            db = ApplicationConfig.ActiveDomain,
            message = new AddMessageRequest.ChatMessageSchemaInAddMessage
            {
                ConversationGuid = ChatManager.Instance.Conversation.ConversationGuid,
                MessageText = message
            }
        };
        SocketIONetworkManager.Emit("toServer/AddMessage", JsonConvert.SerializeObject(request));
    }

    /// <summary>
    /// Each addMessage event carries one message plus userStates, so connectivity is also refreshed
    /// on every incoming message.
    /// </summary>
    void OnMessageAdded(Socket socket, Packet packet, object[] args)
    {
        Debug.Log("Got message");
        var res = JsonConvert.DeserializeObject<GetMessageResponse>(args[0].ToString());
        ChatManager.Instance.SetConnectivity(GetOtherUserConnectivity(res.userStates));
        ChatManager.Instance.OnMessageAdded(res.Message);
    }

    /// <summary>
    /// Requests 10 messages older than the oldest one shown, and does nothing when no message is
    /// displayed (empty id).
    /// </summary>
    public void GetOlderMessages()
    {
        var oldestMessageId = ChatManager.Instance.MessagesManager.GetOldestMessageId();

        if (oldestMessageId.IsNullOrEmpty())
        {
            return;
        }

        SocketIONetworkManager.SocketManager.Socket.On("fromServer/GetOlderMessages", OnGotOlderMessages);
        // Stops any earlier pending timeout so that only one GetOlderMessages deadline runs at a
        // time.
        if (GetOlderMessagesCoroutine != null)
        {
            StopCoroutine(GetOlderMessagesCoroutine);
        }
        GetOlderMessagesCoroutine = StartCoroutine(WaitForGetOlderMessages());

        var getOlderMessages = new GetOlderMessagesRequest
        {
            oldestMessageId = oldestMessageId,
            moreMessages = 10
        };

        SocketIONetworkManager.SocketManager.Socket.Emit("toServer/GetOlderMessages", JsonConvert.SerializeObject(getOlderMessages));
    }

    /// <summary>
    /// Cancels the timeout started by GetOlderMessages.
    /// </summary>
    private void OnGotOlderMessages(Socket socket, Packet packet, object[] args)
    {
        StopCoroutine(GetOlderMessagesCoroutine);
    }

    #region timeout methods
    IEnumerator WaitForGetOlderMessages()
    {
        yield return new WaitForSeconds(TimeoutWaitTime);
        OnFailedToConnectToChat("timeout fromServer/GetOlderMessages");
    }

    /// <summary>
    /// Checks the socket every 0.3 seconds, and once it is open stops the deadline, calls OnOpen
    /// once and exits.
    /// </summary>
    IEnumerator CheckSocketCoroutine()
    {
        while (true)
        {
            if (SocketIONetworkManager.SocketManager.Socket.IsOpen)
            {
                StopCoroutine(WaitForSocket);
                OnOpen();
                break;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// If the socket has not opened after WaitForSocketInit seconds, stops the poller and reports
    /// failure.
    /// </summary>
    IEnumerator WaitForSocketCoroutine()
    {
        yield return new WaitForSeconds(WaitForSocketInit);
        StopCoroutine(CheckSocket);

        OnFailedToConnectToChat("timeout wait for socket connection");
    }

    IEnumerator WaitForOnConnectedToChat()
    {
        yield return new WaitForSeconds(TimeoutWaitTime);
        OnFailedToConnectToChat("timeout fromServer/initiateConversation");
    }

    /// <summary>
    /// Endless loop that emits an empty payload and then waits, until LeaveChat stops it.
    /// </summary>
    IEnumerator CheckOtherUserConnectivity()
    {
        while (true)
        {
            SocketIONetworkManager.SocketManager.Socket.Emit("toServer/CheckConnectivity", "");
            yield return new WaitForSeconds(CheckOtherUserConnection);
        }
    }
    #endregion

    #region Model

    /// <summary>
    /// The field names of these models are the JSON keys on the wire, so renaming a field changes
    /// the payload.
    /// </summary>
    private class InitiateConversationRequest
    {
        public string db;
        public string ConversationGuid;
    }

    private class InitiateConversationWithUserRequest
    {
        public string db;
        public List<string> recipients = new List<string>();
    }

    public class InitiateConversationResponse
    {
        public List<ChatMessageSchema> lastMessages;
        /// <summary>
        /// Keyed by user id; GetOtherUserConnectivity looks up the other user's entry.
        /// </summary>
        public Dictionary<string, UserStates> userStates;
        public string ConversationGuid;
    }

    private class GetOlderMessagesRequest
    {
        public string oldestMessageId;
        /// <summary>
        /// GetOlderMessages always sets this to 10.
        /// </summary>
        public int moreMessages;
    }

    private class CheckConnectivityResponse
    {
        public bool IsConnected;
    }

    private class AddMessageRequest
    {
        public string db;
        public ChatMessageSchemaInAddMessage message;

        public class ChatMessageSchemaInAddMessage
        {
            public string ConversationGuid;
            public string MessageText;
        }
    }

    private class GetMessageResponse
    {
        public ChatMessageSchema Message;
        public Dictionary<string, UserStates> userStates;
    }

    public class UserStates
    {
        public bool connected;
        public string lastReadMessage;
    }
    #endregion

    public void LeaveChat()
    {
        SocketIONetworkManager.SocketManager.Socket.Off("fromServer/initiateConversation", OnConnectedToChat);
        SocketIONetworkManager.SocketManager.Socket.Off("fromServer/addMessage", OnMessageAdded);
        // Removed by event name alone because the lambda registered in OnConnectedToChat has no
        // reference to pass back.
        SocketIONetworkManager.SocketManager.Socket.Off("fromServer/CheckConnectivity");
        // Each handle is null-checked because only some of these coroutines were started,
        // depending on the path through OpenChat and GetOlderMessages.
        if (CheckConnectivityCoroutine != null)
        {
            StopCoroutine(CheckConnectivityCoroutine);
        }
        if (TimeOutCoroutine != null)
        {
            StopCoroutine(TimeOutCoroutine);
        }
        if (WaitForSocket != null)
        {
            StopCoroutine(WaitForSocket);
        }
        if (CheckSocket != null)
        {
            StopCoroutine(CheckSocket);
        }
        if (GetOlderMessagesCoroutine != null)
        {
            StopCoroutine(GetOlderMessagesCoroutine);
        }
    }

    /// <summary>
    /// Returns false when the other user's id is missing from the dictionary. For example, {"u1":
    /// connected=true} with other user "u2" gives false.
    /// </summary>
    public bool GetOtherUserConnectivity(Dictionary<string, UserStates> userStates)
    {
        var otherUserId = ChatManager.Instance.Conversation.GetOtherUser().id;
        return userStates.ContainsKey(otherUserId) && userStates[otherUserId].connected;
    }
}
