/*
 * Keeps a Unity client in step with other participants of a shared virtual room over one Socket.IO
 * event channel, sending local changes out and applying remote ones. Every outgoing message goes
 * through SendSocket, which stamps it with room, sender, target list and an event type string,
 * then emits it as JSON. Incoming messages go through OnRecievedSocketEvent, which filters them
 * and looks up a handler by event type in the table built in Awake. High-rate event types are
 * merged per sender and drained a few per frame by a coroutine, while all others run at once. A
 * timer in Update sends a heartbeat and reports peers that have gone silent for too long.
 */
using BestHTTP.SocketIO;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using static SELVEVIK.RuntimeManagment.Managers.DeviceUI;
using SELVEVIK.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.VirtualRooms
{
    /// <summary>
    /// MonoBehaviour that owns the SocketManager. Callers must set roomId and vroomMan before
    /// InitiateSocket, because the connect handler joins roomId and calls into vroomMan.
    /// </summary>
    public class VirtualRoomSocketManager : MonoBehaviour
    {
        public VirtualRoomManager vroomMan { get; set; }

        public SocketManager socketManager;
        public string sockId { get; private set; }
        public string roomId;

        /// <summary>
        /// Single Socket.IO event name used both ways; the actual message kind travels in the
        /// payload's EventType field and is one of the constants below.
        /// </summary>
        string eventName = "VirtualRoomEvent";
        const string EXTRACTED_OBJECT_MOVED = "EXTRACTED_OBJECT_MOVED";
        const string EXTRACTED_TOOL_RESET = "EXTRACTED_TOOL_RESET";
        const string EXTRACTED_ALL_RESET = "EXTRACTED_ALL_RESET";
        const string MAIN_OBJECT_CHANGED = "MAIN_OBJECT_CHANGED";
        const string NEW_USER = "NEW_USER";
        const string USER_CHANGED = "USER_CHANGED";
        const string DISCONNECT = "DISCONNECT";
        const string ALIVE_UPDATE = "ALIVE_UPDATE";
        const string FOLLOW_CAM = "FOLLOW_CAM";
        private const string HIGHLIGHT = "HIGHLIGHT";
        const string OPERATION_ACTION = "OPERATION_ACTION";
        const string CROSS_SECTION_CHANGED = "CROSS_SECTION_CHANGED";
        const string PERMISSION_UPDATE = "PERMISSION_UPDATE";
        const string MEASURE = "MEASURE";
        const string SET_HOST = "SET_HOST";
        const string REMOVED = "REMOVED";
        const string CUSTOM_BTN_ACTION = "CUSTOM_BTN_ACTION";
        const string STATIC_ACTION = "STATIC_ACTION";
        const string Talking = "Talking";
        const string PROCEDURE_SELECTED = "PROCEDURE_SELECTED";
        const string END_PROCEDURE = "END_PROCEDURE";
        const string VIRTUAL_ROOM_STATE = "VIRTUAL_ROOM_STATE";
        const string PROCEDURE_CAMERA_STATE = "PROCEDURE_CAMERA_STATE";
        const string CHANGE_PAUSE_STATE = "CHANGE_PAUSE_STATE";
        const string VIDEO_DATA = "VIDEO_DATA";
        const string PROJECT_DATA = "PROJECT_DATA";
        private const string INPUT_IMAGE_DATA = "INPUT_IMAGE_DATA";
        private const string OBJECT_ISOLATE = "OBJECT_ISOLATE";
        private const string VIRTUAL_ROOM_INIT_DATA = "VIRTUAL_ROOM_INIT_DATA";
        private const string SHOW_ALL = "SHOW_ALL";
        private const string SWITCH_PARTS_CATALOG_LISTS = "SWITCH_PARTS_CATALOG_LISTS";
        private const string X_RAY_PARTS = "X_RAY_PARTS";
        private const string META_DATA = "META_DATA";
        private const string MAKE_ALL_SOLID = "MAKE_ALL_SOLID";
        private const string RECEIVED_XRAY = "RECEIVED_XRAY";
        private const string RECEIVED_HIDE = "RECEIVED_HIDE";
        private const string RECEIVED_HIGHLIGHT = "RECEIVED_HIGHLIGHT";
        private const string CUSTOM_INTERACTIONS_DATA = "CUSTOM_INTERACTIONS_DATA";

        private const string SPARE_PARTS_ONLY = "SPARE_PARTS_ONLY";

        private const string UR_Command = "URBaseCommand";

        private const string UR_CommandBuffer = "URCommandBuffer";

        private const string GENERAL_MESSAGE = "VTR_Message";

        void OnApplicationQuit()
        {
            Disconnect();
        }
        private string SocketTestLink
        {
            get { return Static.ApplicationConfig.SocketServerEndPoint; }
        }

        /// <summary>
        /// Heartbeat period in seconds, counted against Time.deltaTime in Update.
        /// </summary>
        float aliveUpdateSec = 3;
        float timeSinceLastAliveUpdate = 0;
        /// <summary>
        /// Seconds of silence after which a peer in lastMsgs is reported as disconnected.
        /// </summary>
        float remoteAliveTimeout = 30;
        /// <summary>
        /// Last time any accepted message arrived from each sender id; refreshed in
        /// OnRecievedSocketEvent and pruned in checkTimeOutDisconnects.
        /// </summary>
        Dictionary<string, DateTime> lastMsgs = new();

        /// <summary>
        /// Target ids copied into every outgoing message. An empty list means broadcast to the
        /// room, and the setting persists across sends until changed.
        /// </summary>
        private List<string> sendToIds = new();

        /// <summary>
        /// Pending continuous events keyed by sender id, then by event type, holding the raw JSON
        /// argument. A newer event of the same type from the same sender overwrites the older one,
        /// so only the latest state is applied.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> eventQueue = new();

        /// <summary>
        /// Upper bound on queued events applied per frame across all senders; the surplus is
        /// carried to later frames.
        /// </summary>
        private int eventsPerFrame = 5;

        /// <summary>
        /// Event types that carry a full current state (transforms, permissions, measurements), so
        /// dropping intermediate values is harmless; these go through eventQueue rather than
        /// running on arrival.
        /// </summary>
        readonly List<string> continuousEvents = new List<string> {
        EXTRACTED_OBJECT_MOVED,
        MAIN_OBJECT_CHANGED,
        USER_CHANGED,
        CROSS_SECTION_CHANGED,
        PERMISSION_UPDATE,
        MEASURE,
        };

        /// <summary>
        /// Cleared by StopProcessEvents; this ends the drain coroutine after its current pass and
        /// makes incoming events be ignored.
        /// </summary>
        bool ShouldProcessEvents = true;

        /// <summary>
        /// Event type to handler map filled in Awake; event types with no entry, such as
        /// ALIVE_UPDATE, are silently dropped by ProcessEvent.
        /// </summary>
        private Dictionary<string, Action<object>> eventsProcessors;

        /// <summary>
        /// Creates the SocketManager for the configured endpoint, forcing the WebSocket transport
        /// and connecting automatically. Handlers are registered before Open so the Connect event
        /// is not missed. StartProcessEvents starts a coroutine, which needs this component's
        /// GameObject to be active.
        /// </summary>
        public void InitiateSocket()
        {
            Debug.Log("start vroom socket on " + SocketTestLink);
            socketManager = new SocketManager(new Uri(SocketTestLink), new SocketOptions
            {
                ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket,
                AutoConnect = true
            });
            //subscribe to socket events
            socketManager.Socket.On(SocketIOEventTypes.Connect, OnConnect);
            socketManager.Socket.On("reconnect_attempt", OnReconnectAttempt);
            socketManager.Socket.On(SocketIOEventTypes.Error, OnError);
            // Both string error events share one logger, which prints only the first argument.
            socketManager.Socket.On("error", OnGeneralError);
            socketManager.Socket.On("connection-error", OnGeneralError);
            socketManager.Socket.On(this.eventName, OnRecievedSocketEvent);
            socketManager.Open();
            StartProcessEvents();
        }

        /// <summary>
        /// Builds the handler table before any socket exists, so every incoming event finds a
        /// populated eventsProcessors.
        /// </summary>
        void Awake()
        {
            InitEventProcessors();
        }

        /// <summary>
        /// Main event receiver.
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="packet"></param>
        /// <param name="args"></param>
        public void OnRecievedSocketEvent(Socket socket, BestHTTP.SocketIO.Packet packet, object[] args)
        {
            // Unity's overloaded null check also catches a destroyed GameObject, so late callbacks
            // after teardown or Disconnect do nothing.
            if (!ShouldProcessEvents || this.gameObject == null)
            {
                return;
            }
            // The first argument is the JSON string produced by SendSocket on the sending side; it
            // is parsed once here for routing, and the handlers parse it again into their own
            // types.
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualSocketData>(args[0].ToString()); //parse deserialize incoming data
            // The server may echo this client's own emits; comparing against sockId drops them.
            // Before OnConnect sets sockId, it is null.
            if (sockId == data.senderId) //ignore self messages
            {
                return;
            }
            // An empty sendTo list means the message was broadcast. A non-empty list is a
            // whitelist, so a message aimed at other ids is dropped before it can refresh
            // liveness.
            if (data.sendTo.Count > 0) //targeted to someone
            {
                if (!data.sendTo.Contains(sockId)) //not for me
                {
                    return;
                }
            }
            // Every accepted message counts as a heartbeat, including ALIVE_UPDATE, which has no
            // handler and whose only effect is this timestamp.
            lastMsgs[data.senderId] = DateTime.Now; //update last alive time for message senders 

            //Execute received events
            var messageType = data.EventType;
            if (string.IsNullOrEmpty(messageType))
            {
                return;
            }
            // Continuous types are deferred to the drain loop. For example, ten USER_CHANGED
            // messages from one sender within a frame collapse to the last one.
            if (continuousEvents.Contains(messageType))
            {
                AddToEventQueue(data.senderId, messageType, args[0]);
                return;
            }
            ProcessEvent(messageType, args[0]);

        }

        /// <summary>
        /// Lazily creates the per-sender dictionary, then overwrites any pending event of the same
        /// type for that sender.
        /// </summary>
        private void AddToEventQueue(string senderId, string eventType, object eventArg)
        {
            if (!eventQueue.ContainsKey(senderId))
            {
                eventQueue[senderId] = new();
            }
            eventQueue[senderId][eventType] = eventArg;
        }

        /// <summary>
        /// Runs once per frame while ShouldProcessEvents is true. It snapshots and clears the
        /// queue, applies at most eventsPerFrame entries, and puts the rest back. For example, with
        /// three senders each holding USER_CHANGED and MEASURE, there are six entries: five are
        /// applied and one is requeued, where a newer arrival can still replace it before the next
        /// frame.
        /// </summary>
        private IEnumerator ProcessEventsLoop()
        {
            int eventsProcessed = 0;
            while (ShouldProcessEvents)
            {
                try
                {
                    eventsProcessed = 0;
                    // Iterating a copy lets AddToEventQueue and new socket arrivals write into
                    // eventQueue without changing a collection that is being enumerated.
                    var copy = CopyEventQueue();
                    eventQueue.Clear();
                    foreach (var senderEvents in copy)
                    {
                        foreach (var e in senderEvents.Value)
                        {
                            if (eventsProcessed >= eventsPerFrame)
                            {
                                AddToEventQueue(senderEvents.Key, e.Key, e.Value); //keep for next frame
                                continue;
                            }
                            eventsProcessed++;
                            ProcessEvent(e.Key, e.Value);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"Error occurred during processing events:\n{e}", this);
                }
                // The yield sits outside the try block because C# does not allow yield return
                // inside a try that has a catch clause.
                yield return null; //wait for next frame
            }
        }

        /// <summary>
        /// Two-level copy: the outer constructor copies sender keys, and the loop then replaces
        /// each inner reference with its own copy, so the snapshot shares no dictionary with
        /// eventQueue.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> CopyEventQueue()
        {
            Dictionary<string, Dictionary<string, object>> copy = new(eventQueue);
            foreach (var senderId in eventQueue.Keys)
            {
                copy[senderId] = new(eventQueue[senderId]);
            }
            return copy;
        }

        /// <summary>
        /// Sets the flag before starting the coroutine, because the loop condition checks it on its
        /// first pass.
        /// </summary>
        private void StartProcessEvents()
        {
            ShouldProcessEvents = true;
            StartCoroutine(ProcessEventsLoop());
        }

        /// <summary>
        /// Does not stop the coroutine directly; the loop sees the flag and exits at its next
        /// check.
        /// </summary>
        private void StopProcessEvents()
        {
            ShouldProcessEvents = false;
        }

        /// <summary>
        /// Each handler receives the raw JSON argument and deserializes it into the payload type it
        /// expects. Adding a message kind needs a constant, a sender that calls SendSocket with it,
        /// and an entry here; it also needs a place in continuousEvents if only its latest value
        /// matters.
        /// </summary>
        private void InitEventProcessors()
        {
            eventsProcessors = new()
            {
                {EXTRACTED_OBJECT_MOVED,     OnExtractedObjectMoved},
                {EXTRACTED_TOOL_RESET,     OnExtractedObjectResetPosition},
                {EXTRACTED_ALL_RESET,       OnAllExtractedToolsPositionsReset},
                {NEW_USER , OnNewUser},
                {USER_CHANGED , OnUserChanged},
                {DISCONNECT , OnRemoteSocketDisconnected},
                {FOLLOW_CAM , OnFollowRequest},
                {CROSS_SECTION_CHANGED , OnCrossSectionChanged},
                {HIGHLIGHT,OnReceivedHighlight},
                {PERMISSION_UPDATE , OnPermissionUpdate},
                {MEASURE , OnMeasure},
                {MAIN_OBJECT_CHANGED, OnMainObjChanged},
                {SET_HOST ,OnSetHost},
                {REMOVED , OnRemoved},
                {OBJECT_ISOLATE , OnReceivedIsolate },
                {OPERATION_ACTION , OnOperationAction },
                {CUSTOM_BTN_ACTION ,OnCustomBtnAction },
                {STATIC_ACTION , OnStaticAction },
                {Talking , (arg)=> {var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualSocketData>(arg.ToString()); vroomMan.OnUserTalking(data.senderId); } },
                {PROCEDURE_SELECTED , OnProcedureSelected },
                { END_PROCEDURE , OnProcedureEnd },
                { VIRTUAL_ROOM_STATE , OnVirtualRoomState },
                { PROCEDURE_CAMERA_STATE , OnProcedureCameraAttachedStateChanged },
                { CHANGE_PAUSE_STATE , OnPauseStateChanged},
                { VIDEO_DATA , OnVideoData },
                { PROJECT_DATA, OnProjectData },
                { INPUT_IMAGE_DATA , OnInputImage},
                { VIRTUAL_ROOM_INIT_DATA , OnInitData},
                { SHOW_ALL, OnReceivedShowAll},
                { SWITCH_PARTS_CATALOG_LISTS, OnPartsCatalogListChanged},
                { X_RAY_PARTS, OnReceivedXrayParts},
                { META_DATA, OnReceivedMetaDataPanelState},
                { MAKE_ALL_SOLID, OnReceivedMakeAllSolid },
                { RECEIVED_HIDE , OnOtherUserReceivedHideEvent},
                { RECEIVED_XRAY , OnOtherUserReceivedXrayEvent},
                { RECEIVED_HIGHLIGHT , OnOtherUserReceivedHighLightEvent},
                { CUSTOM_INTERACTIONS_DATA , OnCustomInteractionsData},
                { SPARE_PARTS_ONLY ,OnSparePartsOnly},
                { UR_Command ,OnReceivedDoURCommand},
                { UR_CommandBuffer , OnReceivedURCommandBuffer},
                { GENERAL_MESSAGE , OnGeneralMessageReceived }
            };
        }

        /// <summary>
        /// Acknowledgement handler, run when another participant has applied a hide sent from here.
        /// It goes through the VirtualRoomManager singleton, and Unity's boolean check skips the
        /// call once that object is missing or destroyed.
        /// </summary>
        private void OnOtherUserReceivedHideEvent(object args = null)
        {
            if (VirtualRoomManager.Instance)
            {
                VirtualRoomManager.Instance.OnOtherUserReceivedHideEvent();
            }
        }

        private void OnOtherUserReceivedXrayEvent(object args = null)
        {
            if (VirtualRoomManager.Instance)
            {
                VirtualRoomManager.Instance.OnOtherUserReceivedXrayEvent();
            }
        }

        /// <summary>
        /// A null, empty or unknown event type is ignored, so messages from clients with extra
        /// event kinds do not throw.
        /// </summary>
        private void ProcessEvent(string eventType, object arg)
        {
            if (string.IsNullOrEmpty(eventType) || !eventsProcessors.ContainsKey(eventType))
            {
                return;
            }
            eventsProcessors[eventType](arg);
        }

        /// <summary>
        /// Replaces any earlier targets with this single id; every later message goes only to that
        /// peer until SetSendToAll clears the list.
        /// </summary>
        public void SetSendOnlyTo(string id)
        {
            this.sendToIds.Clear();
            this.sendToIds.Add(id);
        }
        public void SetSendToAll()
        {
            this.sendToIds.Clear();
        }

        public void SendTalkingState()
        {
            VirtualSocketData data = new VirtualSocketData();
            this.SendSocket(Talking, data);
        }

        /// <summary>
        /// Telling everyone to reset the positions of the given extracted tools
        /// </summary>
        public void SendResetAllExtractedToolsPosition(List<ExtractTool> toolsToReset)
        {
            // Gathers each tool's object GUID, which is what receivers use to find their own
            // copies of the tools.
            List<string> toolsIds = new List<string>();
            foreach (ExtractTool extractTool in toolsToReset)
            {
                toolsIds.Add(extractTool.InteractableObjectRef.ObjectData.GameobjectGUID);
            }
            // Receivers ignore the id list and reset all extract tools through ExtractManager.
            var data = new MultipleExtractedToolTransformData();
            data.toolsData = toolsIds;
            Debug.Log("Send reset all extracted tools position");
            this.SendSocket(EXTRACTED_ALL_RESET, data);
        }

        /// <summary>
        /// Telling everyone that once extracted tool moved
        /// </summary>
        public void SendExtractedObjectMoved(string objectId, SerializedTransform newTransform)
        {
            Debug.Log("Send extracted object moved " + objectId);
            var data = new ExtractedToolTransformData();
            data.objectId = objectId;
            data.newTransform = newTransform;
            this.SendSocket(EXTRACTED_OBJECT_MOVED, data);
        }

        public void SendExtractedObjectReset(string objectId, SerializedTransform newTransform)
        {
            Debug.Log("Send extracted object position reset: " + objectId);
            var data = new ExtractedToolTransformData();
            data.objectId = objectId;
            data.newTransform = newTransform;
            this.SendSocket(EXTRACTED_TOOL_RESET, data);
        }

        /// <summary>
        /// Continuous event, so it may arrive through the drain loop one or more frames after it
        /// was received, with only the latest transform for each sender kept.
        /// </summary>
        private void OnExtractedObjectMoved(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExtractedToolTransformData>(arg.ToString());
            vroomMan.OnObjectChangedServer(data.objectId, data.newTransform); //handle changes in vroom 
        }

        private void OnExtractedObjectResetPosition(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExtractedToolTransformData>(arg.ToString());
            // The transform in the payload is not used here; only the object id is passed on for
            // the reset.
            vroomMan.OnObjectResetServer(data.objectId); //handle changes in vroom 
        }

        /// <summary>
        /// Acts on every extract tool known to ExtractManager, without reading the payload.
        /// </summary>
        private void OnAllExtractedToolsPositionsReset(object args)
        {
            ExtractManager.Instance.ResetAllExtractToolsLocations();
        }

        /// <summary>
        /// send camera change for others to receive
        /// </summary>
        /// <param name="newTransform"></param>
        public void SendUserChanged(SerializedTransform newTransform, SerializedTransform pointTransform, SerializedTransform leftHandTransform = null, SerializedTransform rightHandTransform = null, bool rightHandPointing = false, bool leftHandPointing = false)
        {
            // Hand transforms may be null and both pointing flags default to false, which suits
            // users with no tracked hands.
            var data = new VirtualUserChangeData();
            data.cameraTransform = newTransform;
            data.pointToTransform = pointTransform;
            data.leftHandTransform = leftHandTransform;
            data.rightHandTransform = rightHandTransform;
            data.isLeftHandPointing = leftHandPointing;
            data.isRightHandPointing = rightHandPointing;
            this.SendSocket(USER_CHANGED, data);
        }

        /// <summary>
        /// sends an operation state change 
        /// </summary>
        /// <param name="newOperationID"></param>
        /// <param name="newOperationState"></param>
        public void SendOperationAction(int newOperationID, bool newOperationState, string newInteractionModuleName)
        {
            var data = new OperationActionData();
            data.operationID = newOperationID;
            data.operationState = newOperationState;
            data.interactionModuleName = newInteractionModuleName;
            this.SendSocket(OPERATION_ACTION, data);
        }


        /// <summary>
        ///  consumes a new position change and applies it
        /// </summary>
        /// <param name="arg"></param>
        public void OnUserChanged(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualUserChangeData>(arg.ToString());
            vroomMan.OnUserChangeServer(data.senderId, data.cameraTransform, data.pointToTransform, data.leftHandTransform, data.rightHandTransform, data.isRightHandPointing, data.isLeftHandPointing);
        }

        /// <summary>
        /// handles a new user created by another vroom
        /// </summary>
        /// <param name="arg"></param>
        public void OnNewUser(object arg)
        {

            // Uses the peer's socket id (senderId) and its own user id; the follow-up procedure
            // sync is scheduled only when vroomMan.OnNewUser returns true.
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirutaluserNewData>(arg.ToString());
            if (vroomMan.OnNewUser(data.senderId,
                                data.userId,
                                data.userName,
                                data.userIcon,
                                data.background,
                                data.AvatarModelUrl,
                                data.UserBodyType,
                                data.IsRightHanded,
                                data.isHost,
                                data.roomJoinTime))
            {
                //Give some time for the new user to load
                Tools.Functions.instance.CallInXFrames(() => { vroomMan.ProcedureSynchronizer.OnUserJoined(data.userId); }, 1);
            }
        }

        public void SendCustomButtonAction(int deviceId, int customBtnId, bool state)
        {
            var data = new CustomBtnData();
            data.deviceId = deviceId;
            data.customBtnId = customBtnId;
            data.state = state;
            this.SendSocket(CUSTOM_BTN_ACTION, data);
        }

        public void SendStaticAction(int deviceId, ACTION_TYPE actionType, bool state)
        {
            var data = new StaticActionData();
            data.deviceId = deviceId;
            data.actionType = actionType;
            data.state = state;
            this.SendSocket(STATIC_ACTION, data);
        }

        /// <summary>
        /// Records the runtime subclass type in the message so the receiver can rebuild the same
        /// subclass; otherwise only base fields would survive.
        /// </summary>
        public void SendGeneralMessage(GeneralVirtualRoomMessage data)
        {
            data.CommandType = data.GetType();
            this.SendSocket(GENERAL_MESSAGE , data);
        }
        /// <summary>
        /// Parses into a JObject first because the concrete type is only known from its CommandType
        /// field.
        /// </summary>
        public void OnGeneralMessageReceived(object arg)
        {
            var jObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(arg.ToString());
            // Type.GetType returns null for a name it cannot resolve. That case, and any type not
            // derived from GeneralVirtualRoomMessage, is dropped without action.
            var type = Type.GetType(jObject["CommandType"].ToString());
            if (type == null || !typeof(GeneralVirtualRoomMessage).IsAssignableFrom(type))
            {
                return;
            }
            // Deserializing into the resolved type keeps the subclass fields; the command then
            // gets the room manager injected before its OnDataReceived hook runs.
            var commandBase = jObject.ToObject(type);
            if (commandBase is GeneralVirtualRoomMessage command)
            {
                command.VirtualRoomManager = vroomMan;
                command.OnDataReceived();
            }
        }

        /// <summary>
        /// sends data of this new user to all other vrooms, telling them to generate it as well
        /// </summary>
        /// <param name="isHost"></param>
        /// <param name="roomJoinTime"></param>
        public void SendNewUser(bool isHost, DateTime roomJoinTime)
        {
            // The user id sent is the active user's email. An empty name becomes "Guest", and
            // guest accounts send the icon key "guest" instead of their own icon.
            var data = new VirutaluserNewData();
            data.userId = Static.ApplicationConfig.ActiveUser.Email;
            data.userName = (string.IsNullOrEmpty(Static.ApplicationConfig.ActiveUser.Name)) ? "Guest" : Static.ApplicationConfig.ActiveUser.Name;
            data.userIcon = (Static.ApplicationConfig.ActiveUser.IsGuest) ? "guest" : Static.ApplicationConfig.ActiveUser.UserIcon;
            data.background = (Static.ApplicationConfig.ActiveUser.AvatarBackground);
            data.AvatarModelUrl = (Static.ApplicationConfig.ActiveUser.AvatarModelUrl);
            data.UserBodyType = (Static.ApplicationConfig.ActiveUser.UserBodyType);
            data.IsRightHanded = (Static.ApplicationConfig.ActiveUser.IsRightHanded);
            data.isHost = isHost;
            data.roomJoinTime = roomJoinTime;
            this.SendSocket(NEW_USER, data);
        }

        /// <summary>
        /// sends a message to keep the connection alive
        /// </summary>
        public void SendAliveUpdate()
        {
            this.SendSocket(ALIVE_UPDATE, null);
        }

        public void OnFollowRequest(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<FollowRequestData>(arg.ToString());
            // The third argument is always false on this path, which handles a request received
            // from a remote user.
            vroomMan.OnFollowRequest(data.senderId, data.follow, false);
        }

        public void sendFollowRequest(bool follow)
        {
            var data = new FollowRequestData();
            data.follow = follow;
            this.SendSocket(FOLLOW_CAM, data);
        }

        public void SendCrossSectionChanged(Transform boxTransform, bool activated, bool dragging)
        {
            var data = new CrossSectionChangeData();
            // Copies the box's current transform into the payload's own serializable transform
            // before sending, so later moves of the box do not affect it.
            data.boundBoxTransform.SetFromTransform(boxTransform);
            data.activated = activated;
            data.dragging = dragging;
            this.SendSocket(CROSS_SECTION_CHANGED, data);
        }

        /// <summary>
        /// Continuous event: rapid drags from one sender collapse to the latest box state per
        /// frame.
        /// </summary>
        public void OnCrossSectionChanged(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<CrossSectionChangeData>(arg.ToString());
            vroomMan.OnCrossSectionChangedServer(data.boundBoxTransform, data.activated, data.dragging);
        }

        public void SendPermissionsUpdate(VirtualUserPermissions permissions)
        {
            var data = new VirtualUserPermissionChangeData();
            data.permissions = permissions;
            this.SendSocket(PERMISSION_UPDATE, data);
        }

        /// <summary>
        /// Continuous event; the received permission set is applied through
        /// vroomMan.SetPermissions.
        /// </summary>
        public void OnPermissionUpdate(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualUserPermissionChangeData>(arg.ToString());
            vroomMan.SetPermissions(data.permissions);
        }

        public void SendHighlightChanged(string objId, Color color, HighlightOptions options, bool isHighlight)
        {
            var data = new HightlightChangeData();
            data.objectId = objId;
            data.color.setColor(color);
            data.options = options;
            data.isHightlight = isHighlight;
            this.SendSocket(HIGHLIGHT, data);
        }

        /// <summary>
        /// After applying the highlight, an acknowledgement goes back through SendSocket and uses
        /// the current target list like any other send.
        /// </summary>
        private void OnReceivedHighlight(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<HightlightChangeData>(arg.ToString());
            vroomMan.OnHighlightChangedServer(data.objectId, data.color.getColor(), data.options, data.isHightlight);
            SendSocket(RECEIVED_HIGHLIGHT, null);
        }

        private void OnOtherUserReceivedHighLightEvent(object args = null)
        {
            if (VirtualRoomManager.Instance)
            {
                VirtualRoomManager.Instance.OnOtherUserReceivedHighLightEvent();
            }
        }
        public void SendShowAllLocal()
        {
            var data = new VirtualSocketData();
            this.SendSocket(SHOW_ALL, data);
        }

        /// <summary>
        /// Ignores the payload and runs a fresh local ShowAllCommand.
        /// </summary>
        private void OnReceivedShowAll(object args)
        {
            var showAllCommand = new ShowAllCommand();
            showAllCommand.Execute();
        }

        /// <summary>
        /// The guid goes into the field named objectsWitMetaData; the receiver reads the same
        /// field.
        /// </summary>
        public void SendMetaDataPanelLocal(string guid, bool ispanelOpen)
        {
            var data = new MetaDataPanelData();
            data.isPanelOpen = ispanelOpen;
            data.objectsWitMetaData = guid;
            this.SendSocket(META_DATA, data);
        }

        private void OnReceivedMetaDataPanelState(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MetaDataPanelData>(args.ToString());
            vroomMan.OnReceivedMetaDataPanelServer(data.objectsWitMetaData, data.isPanelOpen);
        }
        public void SendXrayPartsLocal(List<string> guids, bool xrayOn)
        {
            var data = new XrayObjectItemData();
            data.objects = guids;
            data.xray = xrayOn;
            this.SendSocket(X_RAY_PARTS, data);
        }

        /// <summary>
        /// Applies the x-ray state, then acknowledges with RECEIVED_XRAY, which other clients pass
        /// to OnOtherUserReceivedXrayEvent.
        /// </summary>
        private void OnReceivedXrayParts(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<XrayObjectItemData>(args.ToString());
            vroomMan.OnXRayPartServer(data.objects, data.xray);
            SendSocket(RECEIVED_XRAY, null);

        }

        /// <summary>
        /// Hide and isolate share OBJECT_ISOLATE; isIsolated false selects the hide path on the
        /// receiver, with setHidden saying whether to hide or show.
        /// </summary>
        public void SendHide(List<string> objIds, bool setHidden)
        {
            Debug.Log($"Send hide elements {objIds}, {setHidden}");
            var data = new IsolateData() { isIsolated = false, guids = objIds, setHidden = setHidden };
            this.SendSocket(OBJECT_ISOLATE, data);
        }

        /// <summary>
        /// setHidden is left at its default here, since the isolate path on the receiver does not
        /// read it.
        /// </summary>
        public void SendIsolate(List<string> guids)
        {
            var data = new IsolateData() { guids = guids, isIsolated = true };
            this.SendSocket(OBJECT_ISOLATE, data);
        }

        public void SendSparePartsOnly(bool state)
        {
            var data = new SparePartsOnlyData() { IsSparePartsOnly = state };
            this.SendSocket(SPARE_PARTS_ONLY, data);
        }

        public void SendMakeAllSolid()
        {
            SendSocket(MAKE_ALL_SOLID, null);
        }

        private void OnReceivedMakeAllSolid(object arg)
        {
            vroomMan.OnMakeAllSolidServer();
        }
        /// <summary>
        /// Only the routing senderId is read, so any payload type that carries it works for
        /// parsing.
        /// </summary>
        private void OnRemoteSocketDisconnected(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExtractedToolTransformData>(arg.ToString());
            vroomMan.onRemoteSocketDisconnected(data.senderId);
        }

        /// <summary>
        /// Continuous event; the flags say whether each end point has been placed.
        /// </summary>
        private void OnMeasure(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MeasureData>(arg.ToString());
            vroomMan.OnMeasureServer(data.startPoint, data.endPoint, data.isStartSet, data.isEndSet);
        }

        private void OnOperationAction(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationActionData>(arg.ToString());
            vroomMan.OnOperationActionServer(data.operationID, data.operationState, data.interactionModuleName);
        }

        private void OnCustomBtnAction(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomBtnData>(arg.ToString());
            vroomMan.OnCustomBtnServer(data.deviceId, data.customBtnId, data.state);
        }

        private void OnStaticAction(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<StaticActionData>(arg.ToString());
            vroomMan.OnstaticActionServer(data.deviceId, data.actionType, data.state);
        }

        public void SendMeasure(SerializedTransform startTransform, SerializedTransform endTransform, bool isStartOn, bool isEndOn)
        {
            var data = new MeasureData();
            data.startPoint = startTransform;
            data.endPoint = endTransform;
            data.isStartSet = isStartOn;
            data.isEndSet = isEndOn;
            this.SendSocket(MEASURE, data);
        }

        /// <summary>
        /// Continuous event; only the last main-object transform per sender and frame is applied.
        /// </summary>
        private void OnMainObjChanged(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MainObjChangeData>(arg.ToString());
            vroomMan.OnMainObjChangedServer(data.transform);
        }

        public void SendMainObjChanged(Transform transform)
        {
            var data = new MainObjChangeData();
            data.transform.SetFromTransform(transform);
            this.SendSocket(MAIN_OBJECT_CHANGED, data);
        }

        /// <summary>
        /// The procedure synchronizer learns the new host first, then vroomMan updates host state,
        /// including the temporary-host flag and the original host.
        /// </summary>
        private void OnSetHost(object arg)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<HostData>(arg.ToString());
            vroomMan.ProcedureSynchronizer.OnSetHost(data.userId);
            vroomMan.OnHostChange(data.userId, data.isTemp, data.originalHost);
        }

        /// <summary>
        /// The local procedure synchronizer is updated before the message goes out, mirroring the
        /// order on the receiver.
        /// </summary>
        public void SendSetHost(string userId, bool isTemp, string originalHost)
        {
            Debug.LogError($"SendHost {userId}, {isTemp}, {originalHost}");
            var data = new HostData();
            data.userId = userId;
            data.isTemp = isTemp;
            data.originalHost = originalHost;
            vroomMan.ProcedureSynchronizer.OnSendSetHost(userId);
            this.SendSocket(SET_HOST, data);
        }

        public void SendRemoved()
        {
            this.SendSocket(REMOVED, null);
        }

        /// <summary>
        /// The payload is not read; receiving REMOVED always makes this client leave the room.
        /// </summary>
        private void OnRemoved(object arg)
        {
            vroomMan.LeaveRoom();
        }

        /// <summary>
        /// Central sender. It drops the message with a log line until OnConnect has set sockId, so
        /// nothing is sent before the socket has connected. A null payload is replaced with an
        /// empty VirtualSocketData so the routing fields can still be filled.
        /// </summary>
        private void SendSocket(string messageType, VirtualSocketData data)
        {
            if (socketManager != null && socketManager.Socket != null && !string.IsNullOrEmpty(sockId))
            {
                if (data == null)
                {
                    data = new VirtualSocketData();
                }
                // Assigns the shared sendToIds list; it is serialized on the next line, so later
                // changes to the list do not affect this message.
                data.sendTo = this.sendToIds; //reduce network load   
                data.roomId = this.roomId;
                data.senderId = sockId;
                data.EventType = messageType;
                string eventString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                socketManager.Socket.Emit(this.eventName, new object[] { eventString });
            }
            else
            {
                Debug.Log("Socket not sent yet " + messageType);
            }
        }

        /// <summary>
        /// Stops the drain loop first, then announces DISCONNECT while the socket is still open,
        /// and closes it last; closing first would prevent the announcement from being emitted.
        /// </summary>
        public void Disconnect()
        {
            StopProcessEvents();
            SendSocket(DISCONNECT, null);
            if (socketManager != null)
            {
                socketManager.Close();
            }

        }
        void OnGeneralError(Socket socket, BestHTTP.SocketIO.Packet packet, object[] args)
        {
            Debug.LogError("Socket Error - " + args[0]?.ToString());
        }

        /// <summary>
        /// Reads the first argument as a BestHTTP Error and logs it at a level that depends on its
        /// code.
        /// </summary>
        void OnError(Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
        {
            Error error = args[0] as Error;

            switch (error.Code)
            {
                case SocketIOErrors.User: Debug.LogWarning("Exception in an event handler!"); break;
                case SocketIOErrors.Internal: Debug.Log("Internal error! Message: " + error.Message); break;
                default:
                    Debug.Log("Server error! Message: " + error.Message);
                    break;
            }
        }

        void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
        {
            Debug.Log("Reconnect Attempt");
        }

        /// <summary>
        /// When socket connects and get the id
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="packet"></param>
        /// <param name="args"></param>
        void OnConnect(Socket socket, Packet packet, object[] args)
        {
            Debug.Log("Socket Connected " + socket.Id);
            socketManager.EmitAll("JoinRoom", roomId);
            if (sockId == null)
            {
                sockId = socket.Id;
            }
            vroomMan.onSocketConnected();
        }

        /// <summary>
        /// A peer is reported once its last message is more than remoteAliveTimeout seconds old.
        /// For example, with the last message at t=0 and checks every 3 s, the check at t=30 gives
        /// exactly 30, which does not exceed the limit, so the peer is reported at t=33. Keys are
        /// collected first and removed after the loop because a Dictionary cannot be changed while
        /// it is being enumerated.
        /// </summary>
        void checkTimeOutDisconnects()
        {
            List<string> leftList = new List<string>();
            foreach (KeyValuePair<string, DateTime> kVPair in lastMsgs)
            {
                if ((DateTime.Now - kVPair.Value).TotalSeconds > remoteAliveTimeout)
                {
                    leftList.Add(kVPair.Key);
                    vroomMan.onRemoteSocketDisconnected(kVPair.Key);
                }
            }
            foreach (string key in leftList)
            {
                lastMsgs.Remove(key);
            }
        }

        /// <summary>
        /// Accumulates frame time and resets it to zero on each tick; any overshoot is dropped, so
        /// ticks come at least aliveUpdateSec apart.
        /// </summary>
        void Update()
        {
            timeSinceLastAliveUpdate += Time.deltaTime;
            if (timeSinceLastAliveUpdate >= aliveUpdateSec)
            {
                timeSinceLastAliveUpdate = 0;
                SendAliveUpdate();
                checkTimeOutDisconnects();
            }
        }

        /// <summary>
        /// Send Current opened procedure to other vrooms
        /// </summary>
        public void SendProcedure()
        {
            // Sends the active procedure's identifier together with the current procedure mode, so
            // receivers reload the same procedure in the same mode.
            var data = new SelectedProcedureData();
            data.ProcedureIdentifier = Static.ApplicationConfig.ActiveProcedure.ProcedureIdentifier;
            data.mode = RuntimeManagment.ProcedureModsManager.ActiveMod;
            this.SendSocket(PROCEDURE_SELECTED, data);
        }

        private void OnProcedureSelected(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SelectedProcedureData>(args.ToString());
            vroomMan.ProcedureSynchronizer.ReloadProcedure(data.ProcedureIdentifier, data.mode);
        }

        public void SendProcedureEnd()
        {
            this.SendSocket(END_PROCEDURE, null);
        }

        private void OnProcedureEnd(object args)
        {
            vroomMan.ProcedureSynchronizer.EndProcedure();
        }

        public void SendVirtualRoomState(VirtualRoomStateData data)
        {
            this.SendSocket(VIRTUAL_ROOM_STATE, data);
        }

        /// <summary>
        /// Hands the full room state to the procedure synchronizer.
        /// </summary>
        private void OnVirtualRoomState(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualRoomStateData>(args.ToString());
            vroomMan.ProcedureSynchronizer.OnVirtualRoomData(data);
        }

        public void SendProcedureCameraAttachedToggle(bool isAttached)
        {
            var data = new ProcedureCamraAttachStateData() { IsAttached = isAttached };
            this.SendSocket(PROCEDURE_CAMERA_STATE, data);
        }

        /// <summary>
        /// Applies the host's camera attach toggle through the procedure synchronizer.
        /// </summary>
        private void OnProcedureCameraAttachedStateChanged(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ProcedureCamraAttachStateData>(args.ToString());
            vroomMan.ProcedureSynchronizer.OnHostToggleProcedureCamera(data.IsAttached);
        }

        public void SendPauseState(ProcedurePauseStateData data)
        {
            this.SendSocket(CHANGE_PAUSE_STATE, data);
        }

        private void OnPauseStateChanged(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ProcedurePauseStateData>(args.ToString());
            vroomMan.ProcedureSynchronizer.OnPauseState(data.IsPaused);
        }

        public void SendVideoData(VirtualRoomStateData data)
        {
            this.SendSocket(VIDEO_DATA, data);
        }

        /// <summary>
        /// Reuses VirtualRoomStateData but reads only its MediaState: playing, muted and the slider
        /// delta.
        /// </summary>
        private void OnVideoData(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualRoomStateData>(args.ToString());
            vroomMan.ProcedureSynchronizer.OnVideoData(data.MediaState.IsVideoPlaying, data.MediaState.IsVideoMute, data.MediaState.VideoSliderDelta);
        }

        public void SendProjectData(ProjectData data)
        {
            this.SendSocket(PROJECT_DATA, data);
        }
        private void OnProjectData(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectData>(args.ToString());
            vroomMan.ProcedureSynchronizer.LoadProjectData(data);
        }

        public void SendPartsCatalogListChanged(bool isCAD)
        {
            this.SendSocket(SWITCH_PARTS_CATALOG_LISTS, new PartsCatalogChangedData() { IsCAD = isCAD });
        }

        /// <summary>
        /// The received IsCAD flag is inverted before being passed as SetActiveList's first
        /// argument; a sender with IsCAD true produces false here.
        /// </summary>
        private void OnPartsCatalogListChanged(object args)
        {
            var partsCatalogData = Newtonsoft.Json.JsonConvert.DeserializeObject<PartsCatalogChangedData>(args.ToString());
            PartsCatalogLists.SetActiveList(!partsCatalogData.IsCAD, UIData.Instance.SceneData.MainModel, SELVEVIK.Lists.SceneObjects.SceneObjectsListManager.Instance.SceneObjectsLoader, null);
        }

        /// <summary>
        /// The texture must be readable for EncodeToJPG. The JPG bytes travel inside the JSON
        /// payload, and Json.NET writes byte arrays as base64 strings.
        /// </summary>
        public void SendInputImage(Sprite sprite)
        {
            var bytes = sprite.texture.EncodeToJPG();
            this.SendSocket(INPUT_IMAGE_DATA, new InputImageData() { Sprite = bytes });
        }

        /// <summary>
        /// The 2x2 texture is only a starting size; LoadImage resizes it to the decoded image. The
        /// sprite covers the whole texture with a centred pivot.
        /// </summary>
        private void OnInputImage(object args)
        {
            var imageData = Newtonsoft.Json.JsonConvert.DeserializeObject<InputImageData>(args.ToString());
            var texture = new Texture2D(2, 2);
            texture.LoadImage(imageData.Sprite);
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            vroomMan.ProcedureSynchronizer.LoadInputImage(sprite);
        }

        /// <summary>
        /// The isolate path returns before the acknowledgement, so only the hide path sends
        /// RECEIVED_HIDE back.
        /// </summary>
        private void OnReceivedIsolate(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<IsolateData>(args.ToString());
            if (data.isIsolated)
            {
                vroomMan.OnReceivedIsolateServer(data.guids);
                return;
            }
            else
            {
                vroomMan.OnReceiveHideServer(data.guids, data.setHidden);
            }
            SendSocket(RECEIVED_HIDE, null);
        }

        public void SendInitData(VirtualRoomInitData data)
        {
            this.SendSocket(VIRTUAL_ROOM_INIT_DATA, data);
        }

        private void OnInitData(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<VirtualRoomInitData>(args.ToString());
            vroomMan.ProcedureSynchronizer.OnInitData(data);
        }

        public void SendCustomInteractionsData(Dictionary<string, CustomInteractionData> loadedProcedureCustomInteractionsData)
        {
            CustomInteractionsData data = new CustomInteractionsData();
            data.customInteractionsData = loadedProcedureCustomInteractionsData;
            this.SendSocket(CUSTOM_INTERACTIONS_DATA, data);
        }

        /// <summary>
        /// A null argument or a payload that parses to null leaves the loaded procedure unchanged;
        /// otherwise its custom interaction dictionary is replaced as a whole rather than merged.
        /// </summary>
        private void OnCustomInteractionsData(object args)
        {
            if (args == null)
            {
                return;
            }

            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomInteractionsData>(args.ToString());
            if (data == null)
            {
                return;
            }

            Static.ApplicationConfig.LoadedProcedure.customInteractionsData = data.customInteractionsData;
        }

        private void OnSparePartsOnly(object args)
        {
            var data = Newtonsoft.Json.JsonConvert.DeserializeObject<SparePartsOnlyData>(args.ToString());
            vroomMan.OnSparePartsOnly(data);
        }

        /// <summary>
        /// The command type and its data object travel in one payload; isDo false signals an undo,
        /// for which the receiver uses no type or data.
        /// </summary>
        public void SendDoURCommand(Type type, object data, bool isDo = true)
        {
            var urDigitalTwinSocketData = new URCommandSocketData();
            urDigitalTwinSocketData.URCommandType = type;
            urDigitalTwinSocketData.IsDo = isDo;
            urDigitalTwinSocketData.URCommandObjectData = data;
            this.SendSocket(UR_Command, urDigitalTwinSocketData);
        }

        /// <summary>
        /// Routes a redo-style "do" with its type and data, or a plain undo, to the static
        /// DigitalTwinUndoRedoController.
        /// </summary>
        private void OnReceivedDoURCommand(object args)
        {
            var urDigitalTwinSocketData = Newtonsoft.Json.JsonConvert.DeserializeObject<URCommandSocketData>(args.ToString());
            if (urDigitalTwinSocketData.IsDo)
                DigitalTwinUndoRedoController.OnReceivedDo(urDigitalTwinSocketData.URCommandType, urDigitalTwinSocketData.URCommandObjectData);
            else
                DigitalTwinUndoRedoController.OnReceivedUndo();
        }

        public void SendURCommandBuffer(URCommandBufferSocketData commandBuffer)
        {
            this.SendSocket(UR_CommandBuffer, commandBuffer);
        }

        /// <summary>
        /// Passes the whole received command buffer to the undo/redo controller in one call.
        /// </summary>
        private void OnReceivedURCommandBuffer(object args)
        {
            var urBuffer = Newtonsoft.Json.JsonConvert.DeserializeObject<URCommandBufferSocketData>(args.ToString());
            DigitalTwinUndoRedoController.OnURCommandBuffer(urBuffer);
        }
    }
}
