/*
 * Records each procedure run as a ProcedureSession. A session is created at start or on an event,
 * and each change of the active node appends a timestamped entry. Input changes and uploaded
 * images are copied into the session, and closing stamps its end. Changes are pushed through
 * SentSessionToServer, and all sessions are written to the LocalSessions file. Unsynced sessions
 * and pending video uploads are retried when that file is loaded and when the app resumes.
 * Scriptable variables and events connect it to the UI.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Events;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using Newtonsoft.Json;
using BestHTTP;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnifiedIO;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.VirtualRooms;
using static MultiLanguage;
using uPromise;

public class ProcedureSessionRuntimeManager : MonoBehaviour
{
    public bool CreateSessionInEditor;
    public int ActiveNodeIndex;
    public static ProcedureSessionRuntimeManager Instance;
    /// <summary>
    /// Last entry appended by AddSessionNode. WarningAcknowledged attaches sub-events to it, and
    /// CloseSession and OnDestroy clear it.
    /// </summary>
    public static ProcedureSessionNodeEntry ActiveNode;
    public bool CaptureVideo;

    /// <summary>
    /// Copied into the Docebo field of each session CreateSession builds, and cleared when the
    /// registered instance is destroyed.
    /// </summary>
    public static DoceboParams doceboParams;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<int> activeProcedureScore;
    [SerializeField] private ScriptableVariable<Language> procedureSelectedLanguage;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<ProcedureSession> activeProcedureSession;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;

    /// <summary>
    /// Keyed by Sprite instance, so a sprite uploaded once is answered from here without a second
    /// upload.
    /// </summary>
    private Dictionary<Sprite, FileSchema> uploadedMedia = new Dictionary<Sprite, FileSchema>();
    /// <summary>
    /// Serialized whole to LocalSessions by SaveAllSessions, and replaced by the file's content in
    /// LoadAllLocalSessions.
    /// </summary>
    private List<ProcedureSession> AllLocalSessions = new();
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener procedureStringInputChangedEvent;
    [SerializeField] private ScriptableEventListener<Sprite> procedureImageInputChangedEvent;
    [SerializeField] private ScriptableEventListener closeProcedureSessionEvent;
    [SerializeField] private ScriptableEventListener createProcedureSessionEvent;
    [SerializeField] private ScriptableEventListener<string> acknowledgePopupEvent;

    public static event Action OnNoteApproved;

    /// <summary>
    /// Raises OnNoteApproved; the picture notes' change (a note approved) calls it.
    /// </summary>
    public void NoteApproved() => OnNoteApproved?.Invoke();

    /// <summary>
    /// Sending is allowed outside an immersive room, or inside one only for the host. For example,
    /// a guest in an immersive room sends nothing.
    /// </summary>
    private bool needOrCanToSendSession => !isImmersiveRoomOpen.Value || isHostInImmersiveRoom.Value;

    public void Awake()
    {
        // A second instance logs and stops here, so it neither becomes Instance nor connects any
        // listener.
        if (Instance != null)
        {
            Debug.LogError("Duplicated singleton");
            return;
        }

        Instance = this;

        procedureStringInputChangedEvent.Connect(this, UpdateNodeStringInput);
        procedureImageInputChangedEvent.Connect(this, UpdateNodeImageInput);
        // Each change of the active procedure node appends an entry to the active session.
        activeProcedureNode.Connect(this, AddSessionNode);
        closeProcedureSessionEvent.Connect(this, CloseSession);
        createProcedureSessionEvent.Connect(this, CreateSession);
        acknowledgePopupEvent.Connect(this, WarningAcknowledged);
    }
    private void OnDestroy()
    {
        // Only the registered instance clears the static state, so destroying a rejected duplicate
        // leaves the live session untouched.
        if (Instance != this) return;

        Instance = null;
        activeProcedureSession.Value = null;
        ActiveNode = null;
        doceboParams = null;
    }
    private void UpdateNodeImageInput(Sprite sprite)
    {
        // The active node is read again when the upload completes. The callback runs before the
        // media entry is stored, and SetInputMedia then sends the session once more.
        SetInputMedia(activeProcedureNode.Value, sprite, (_, session) => UpdateNodeInput(activeProcedureNode.Value, session));
    }

    private void UpdateNodeStringInput()
    {
        UpdateNodeInput(activeProcedureNode.Value, activeProcedureSession.Value);
    }

    public static void Init()
    {
        // AddComponent runs Awake immediately, and Awake already sets Instance, so the assignment
        // below repeats it.
        if (Instance) return;

        var holder = new GameObject("ProcedureRuntimeManager");
        Instance = holder.AddComponent<ProcedureSessionRuntimeManager>();
    }

    public void Start()
    {
        try
        {
            LoadAllLocalSessions();
        }catch(Exception e)
        {
            Debug.LogError(e);
        }

        // The stored int is 1 or 0 as written by ToggleRecord, and Convert.ToBoolean maps non-zero
        // to true.
        if (PlayerPrefs.HasKey("CaptureVideo"))
            CaptureVideo = Convert.ToBoolean(PlayerPrefs.GetInt("CaptureVideo"));

        // Removing before adding keeps this instance at most one subscription.
        ApplicationConfig.on3DClose -= OnCloseMainProcedure;
        // A session opens at start only when a procedure is already loaded and open. Closing the
        // 3D view then ends it through on3DClose.
        if (activeProcedure.Value != null && isProcedureOpen.Value)
        {
            CreateSession();
            ApplicationConfig.on3DClose += OnCloseMainProcedure;
        }
    }

    public void ToggleRecord()
    {
        CaptureVideo = !CaptureVideo;
        // Stored as 1 for true and 0 for false so the choice survives restarts.
        PlayerPrefs.SetInt("CaptureVideo", Convert.ToInt16(CaptureVideo));
    }
    public void LoadAllLocalSessions()
    {
        // Without the file the list stays empty. A read or parse failure is logged and the list is
        // left as it was.
        if(File.Exists("LocalSessions"))
        {
            try
            {
                var text = File.ReadAllText("LocalSessions");
                AllLocalSessions = JsonConvert.DeserializeObject<List<ProcedureSession>>(text);
                ProcessMissingUpload();
            }catch(Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    /// <summary>
    /// Unity calls this with false when the app resumes, which retries pending syncs and uploads.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            ProcessMissingUpload();
        }
    }

    [ContextMenu("Sync Missing")]
    public void ProcessMissingUpload()
    {
        // Sessions with no node entries are dropped, and the pruned list is written back before
        // any retry.
        AllLocalSessions.RemoveAll(session => session.DebrifNodeEntries.Count == 0);
        SaveAllSessions();

        foreach (var item in AllLocalSessions)
        {
            // An unsynced session is sent again, and SentSessionToServer marks it synced and saves
            // once the call succeeds.
            if(!item.WasSynced)
                SentSessionToServer(item);

            // Skips the video upload when a video file id already exists or no local video id is
            // set.
            if (!string.IsNullOrEmpty(item.VideoFileId) || string.IsNullOrEmpty(item.LocalVideoFileId))
                continue;

            // The video is read from a file named by the session id. A missing file is skipped
            // with a warning, and the session is tried again on the next pass because VideoFileId
            // stays empty.
            if (!File.Exists(item.ProcedureSessionId))
            {
                Debug.LogWarning("File not exists ==> " + item.ProcedureSessionId);
                continue;
            }

            // On success the returned id is stored, the session is re-sent with it, and the list
            // is saved so the upload is not repeated. Progress values are only logged.
            NetworkManager.SendFileToServer(File.ReadAllBytes(item.ProcedureSessionId), item.ProcedureName).Then(data =>
            {
                // The upload result is stored on the session it was sent for; the returned
                // FileName is the procedure name, which does not identify the session.
                item.VideoFileId = data.FileId;
                SentSessionToServer(item);
                SaveAllSessions();
            }).
                Progress(o => Debug.Log(o));
        }
    }

    void CreateSession() => CreateSession(true);

    /// <summary>
    /// Builds a session from the current user, project, procedure, mode, score and language, and
    /// stores the procedure itself as JSON in OriginalProcedure.
    /// </summary>
    public ProcedureSession CreateSession(bool setActive = true)
    {
        Debug.Log("Creating Session");
        var session = new ProcedureSession
        {
            StartTimeStamp = DateTime.UtcNow,
            UserId = ApplicationConfig.ActiveUser.id,
            ProcedureSessionId = Guid.NewGuid().ToString(),
            ProjectRef = ApplicationConfig.ActiveProject.ProjectIdentifier,
            Device = ApplicationConfig.GetSessionDeviceType(),
            ProcedureName = activeProcedure.Value.ProcedureName,
            ProcedureRef = activeProcedure.Value.ProcedureIdentifier,
            ProcedureType = activeProcedure.Value.ProcedureType,
            OriginalProcedure = JsonConvert.SerializeObject(activeProcedure.Value),
            DebrifNodeEntries = new List<ProcedureSessionNodeEntry>(),
            SessionType = activeSessionType,
            ModeName = ProcedureModsManager.ActiveMod.Name,
            IsTest = ProcedureModsManager.ActiveMod.Features.IS_TEST,
            Score = activeProcedureScore.Value,
            PayPerClickId = activeProcedure.Value.PayPerClickId,
            DeviceIdentifier = ApplicationConfig.DeviceID,
            Docebo = doceboParams,
            ProcedureLanguage = procedureSelectedLanguage.Value,
        };
        // Overrides the SessionType taken from activeSessionType. SetSessionType decides which
        // case keeps that first value.
        SetSessionType(session);

        // One send happens either way. AddSessionNode sends after appending the current node, and
        // otherwise the empty session is sent directly.
        if(activeProcedureNode.Value!=null && !string.IsNullOrEmpty(activeProcedureNode.Value.Identifier))
            AddSessionNode(activeProcedureNode.Value, session);
        else
            SentSessionToServer(session);
        // Sessions created with setActive false are still tracked here and saved with the rest.
        AllLocalSessions?.Add(session);
        
        // With setActive false the session is only returned. Node and input updates keep going to
        // the session that was already active.
        if (setActive)
        {
            activeProcedureSession.Value = session;
        }

        return session;
    }

    /// <summary>
    /// Remote support takes precedence over an immersive room, and with neither open the type is
    /// Training.
    /// </summary>
    private string activeSessionType =>
        (isRemoteSupportOpen.Value) ? "Support" :
        (isImmersiveRoomOpen.Value) ? "Immersive Room" :
        "Training";

    public void SentSessionToServer(ProcedureSession session)
    {
        if (!needOrCanToSendSession) return;
        // In the editor nothing is sent unless CreateSessionInEditor is ticked.
        if (!CreateSessionInEditor && Application.isEditor) return;

        ((Promise)ProcedureSessionSessionNetworkManager.UpdateProcedureSession(session)).Then(() =>
        {
            // Marked synced and saved only after the server call resolves. A failed call leaves
            // WasSynced false, so ProcessMissingUpload sends the session again later.
            session.WasSynced = true;
            SaveAllSessions();
        });
    }
    public void SaveAllSessions()
    {
        Debug.Log("Start of saving sessions");
        string sessionsJson = JsonConvert.SerializeObject(AllLocalSessions);
        // The whole list is rewritten each time, at the same relative path that
        // LoadAllLocalSessions reads.
        File.WriteAllText("LocalSessions", sessionsJson);
    }
    private void AddSessionNode(Node newNode)
    {
        AddSessionNode(newNode, activeProcedureSession.Value);
    }
    /// <summary>
    /// A null session falls back to the active one. With no session, or a session without an entry
    /// list, nothing happens.
    /// </summary>
    public void AddSessionNode(Node newNode, ProcedureSession session = null, bool sendToServer = true)
    {
        if (session == null)
            session = activeProcedureSession.Value;

        if (session?.DebrifNodeEntries == null) return;

        session.DebrifNodeEntries.Add(new ProcedureSessionNodeEntry
        {
            NodeRef = newNode,
            NodeStarTime = DateTime.UtcNow,
        });
        // Index of the new entry; for example, it is 2 after the third entry is appended.
        ActiveNodeIndex = session.DebrifNodeEntries.Count - 1;
        // Marking the session unsynced and moving EndTimeStamp forward means it records its latest
        // activity. If this send fails, the session is picked up again by ProcessMissingUpload.
        session.WasSynced = false;
        session.EndTimeStamp = DateTime.UtcNow;
        ActiveNode = session.DebrifNodeEntries.Last();
        if (sendToServer)
            SentSessionToServer(session);
    }
    public void WarningAcknowledged(string title)
    {
        // Acknowledgements made before any node entry exists are dropped.
        if (ActiveNode != null)
        {
            ActiveNode.NodeSubEvents.Add(new NodeSubEvent
            {
                SubEventText = "User acknowledged warning \"" + title.StripHtml() + "\"",
            });
            SentSessionToServer(activeProcedureSession.Value);
        }
    }
    private void SetSessionType(ProcedureSession session)
    {
        // When a virtual room is running with a procedure open, only the host gets Virtual
        // Training Room, and a non-host keeps the activeSessionType value. In every other case
        // handheld devices get Support and all other devices get Training. For example, a desktop
        // with remote support open but no virtual room ends up with Training.
        if (VirtualRoomManager.IsVirtualRoomRunning() && isProcedureOpen.Value)
        {
            if (VirtualRoomManager.Instance.isHost)
            {
                session.SessionType = "Virtual Training Room";
            }
        }
        else

        {
            session.SessionType = UnityEngine.SystemInfo.deviceType == UnityEngine.DeviceType.Handheld ? "Support" : "Training";
        }
    }
    public void UpdateNodeInput(Node node, ProcedureSession session = null, bool sendSession = true)
    {
        if (session == null)
            session = activeProcedureSession.Value;

        // The first entry whose NodeRef equals the node receives the node's current InputParams,
        // and then the session is sent.
        foreach (var sessionNode in session.DebrifNodeEntries)
        {
            // In reality data should be refreshed several times (That node can be used several times in the session)
            if (sessionNode.NodeRef == node)
            {
                sessionNode.InputParams = sessionNode.NodeRef.InputParams;
                Debug.Log("Update input of " + sessionNode.NodeRef.Identifier + " to " + sessionNode.InputParams.Value);
                SentSessionToServer(session);
                return;
            }
        }
        Debug.LogWarning("Node " + node.Identifier + " not found");
    }
    private void SetInputMedia(Node node, FileSchema FileSchema, ProcedureSession session)
    {
        // Keyed by node, so a new image for the same node replaces the earlier one.
        session.inputMedia[node] = new ProcedureSessionMediaEntry(FileSchema, "Input of Node " + node.Identifier);
        UpdateSessionMedia(session);
    }
    /// <summary>
    /// Captures the session that is active at call time, so the result lands there even if the
    /// active session changes during the upload. A failed upload passes null, and then nothing
    /// further happens.
    /// </summary>
    public void SetInputMedia(Node node, Sprite sprite, UnityAction<FileSchema, ProcedureSession> cb)
    {
        var session = activeProcedureSession.Value;
        UploadMediaToSession("input_media", sprite, FileSchema =>
        {
            if (FileSchema != null)
            {
                var id = FileSchema.FileId;
                Debug.Log($"Uploaded input texture, got id: {id}");
                if (session == null) return;
                cb?.Invoke(FileSchema, session);
                SetInputMedia(node, FileSchema, session);
                SentSessionToServer(session);
            }
        });
    }
    private void UpdateSessionMedia(ProcedureSession session)
    {
        Debug.Log(string.Format("Updating session media {0} inputs", session.inputMedia.Count));
        // Rebuilt from inputMedia, giving one SessionMedia entry per node that has media.
        session.SessionMedia.Clear();
        foreach (var item in session.inputMedia)
        {
            session.SessionMedia.Add(item.Value);
        }
    }
    public void UploadMediaToSession(string fileName, Sprite sprite, UnityAction<FileSchema> cb)
    {
        // A sprite already uploaded is answered from the cache straight away.
        if (uploadedMedia.ContainsKey(sprite))
        {
            Debug.Log(string.Format("Media already uploaded {0}", uploadedMedia[sprite]));
            cb?.Invoke(uploadedMedia[sprite]);
            return;
        }
        Texture2D sd = sprite.texture;
        // A sprite without a texture causes no upload and no callback.
        if (sd != null)
        {
            NetworkManager.SendFileToServer(sd.EncodeToPNG(), fileName + ".png", (FileSchema) =>
            {
                var id = FileSchema.FileId;
                Debug.Log($"Uploaded texture, got id: {id}");
                uploadedMedia.Add(sprite, FileSchema);
                cb?.Invoke(FileSchema);
            }, (HTTPRequest request, long uploaded, long length) =>
            {
                // A fraction, not a percent; for example, 512 of 1024 bytes logs 0.5.
                var percent = (float)uploaded / (float)length;
                Debug.Log(string.Format("Upload percent {0}", percent));
            }).Fail(
            () =>
            {
                Debug.LogError("Failed to upload file");

                // Callers receive null on failure, and SetInputMedia ignores it.
                cb?.Invoke(null);
            });
        }
    }

    void CloseSession()
    {
        // Reset even when there is no session to close.
        ActiveNodeIndex = -1;
        if (activeProcedureSession.Value == null)
            return;

        activeProcedureSession.Value.EndTimeStamp = DateTime.UtcNow;
        // Marks a normal end before the final send.
        activeProcedureSession.Value.AbandonedNode = "completed";
        SentSessionToServer(activeProcedureSession.Value);
        activeProcedureSession.Value = null; // Done with the current procedure.
        ActiveNode = null;
    }
    
    void OnCloseMainProcedure()
    {
        // Unsubscribes itself, so one close of the 3D view ends the session only once.
        ApplicationConfig.on3DClose -= OnCloseMainProcedure;
        CloseSession();
    }
    public class DoceboParams
    {
        public string endpoint;
        public string auth;
        public string activityId;
        public string actorName;
        public string mbox;
        public string registration;
    }
}
