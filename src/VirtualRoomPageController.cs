/*
 * Drives the virtual room page: it joins a room by typed ID or scheduled meeting, creates a room
 * around a chosen digital twin, and fills the page with projects once they load. Both the join and
 * create paths write the room ID, host flag and active support room into ApplicationConfig, then
 * load the room's procedure and ask RemoteConnectionInterface to join. Network calls return
 * promises whose Then and Fail callbacks carry the flow on. A scheduled meeting first tries to
 * join, and when that fails it creates the room under the meeting ID.
 */
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.VirtualRooms;
using System;
using System.Collections;
using UnityEngine;
using SELVEVIK.Static;

public class VirtualRoomPageController : FrontlineUIController
{
    private Viewer<DigitalTwinsSelectionData, VirtualRoomPageEvents> viewer;

    private void Start()
    {
        // The viewer is assigned before the coroutine starts, because FetchAllProjects draws into
        // it.
        viewer = GetViewer<VirtualRoomPageViewer>();
        var events = viewer.GetEvents();

        events.OnDigitalTwinChosen += CreateVirtualRoom;
        events.OnJoinRoomClicked += OpenJoinMeetingPopup;
        events.OnCreateNewMeeting += CreateNewMeeting;

        StartCoroutine(FetchAllProjects());
    }

    private void CreateNewMeeting()
    {
    }
    #region Join Virtual Room
    // on click virtual room button in menu
    private string lastInputString = "";
    /// <summary>
    /// The validator lambda accepts any value longer than zero characters, and confirming hands the
    /// value to JoinVirtualRoom.
    /// </summary>
    public void OpenJoinMeetingPopup()
    {
        PopupWindowsManager.OpenNumberInputPopup("Enter room ID", "", "", "Virtual Room ID", JoinVirtualRoom, (string value) => value.Length > 0, lastInputString, "Join", null);
    }
    /// <summary>
    /// Input made only of spaces is ignored. Otherwise the ID is passed on unchanged, spaces
    /// included, with no fallback, so a failed lookup shows a toast.
    /// </summary>
    public void JoinVirtualRoom(string roomId)
    {
        if (!roomId.Replace(" ", "").IsNullOrEmpty())
        {
            JoinVirtualRoom(roomId, null);
        }
    }
    /// <summary>
    /// An ID with exactly one at sign keeps only the part after it, for example "t1@12345" joins
    /// room "12345"; any other count leaves the ID unchanged. The ID is stored as a non-host before
    /// the request and cleared again on failure.
    /// </summary>
    private void JoinVirtualRoom(string roomId, Action onFiled)
    {
        // split by "@   "
        string[] split = roomId.Split('@');
        if (split.Length == 2)
        {
            string tenantId = split[0];
            roomId = split[1];
        }

        SetupVirtualRoomData(roomId, false);

        VirtualRoomNetworkManager.getRoomData(roomId).Then(data =>
        {
            Procedure procedure = data.procedure;
            VirtualRoomData roomData = data.room;

            // LoadProcedure reads procedure.ProjectRef at once, so it is called only when the
            // server sent a procedure.
            if (procedure != null)
            {
                LoadProcedure(procedure, procedure != null);
            }

            // The room is rebuilt from the server data with the server's token and stored as the
            // active support room before the join is requested.
            SupportRoomData room = new SupportRoomData(roomData.RoomName, roomData.RoomIdentifier, roomData.Password, false, "");
            room.RoomToken = roomData.RoomToken;
            SELVEVIK.Static.ApplicationConfig.activeSupportRoom = room;

            // Handle opening the room here
            RemoteConnectionInterface.Instance.JoinRoom(room.RoomIdentifier);
        }).Fail((e) =>
        {
            // A 533 status leaves the handler with no reset and no message. Any other failure
            // clears the room ID and then either shows a toast or, when a fallback was given, runs
            // the fallback instead.
            if(((HTTPResponse)e).StatusCode == 533)
            {
                return;
            }

            ApplicationConfig.virtualRoomId = null;
            SELVEVIK.Static.ApplicationConfig.virtualRoomId = null;
            Debug.LogError("Failed to find room'");
            if (onFiled == null)
            {
                MaterialUI.ToastManager.Show("Room not found - Make sure ID is correct", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
            }
            else
            {
                onFiled();
            }
        });
    }

    private void SetupVirtualRoomData(string roomId, bool isHost)
    {
        ApplicationConfig.virtualRoomId = roomId;
        SELVEVIK.Static.ApplicationConfig.virtualRoomId = roomId;
        ApplicationConfig.isVirtualRoomHost = isHost;
        SELVEVIK.Static.ApplicationConfig.isVirtualRoomHost = isHost;
    }

    #endregion Join Virtual Room

    #region Create Virtual Room
    // on click a "digital twin" card
    private void CreateVirtualRoom(string procedureIdentifier)
    {
        CreateVirtualRoom(procedureIdentifier, "");
    }
    private void CreateVirtualRoom(string procedureIdentifier, string meetingId)
    {
        // Fetches the procedure, makes it active, and opens a room only when the knowledge base
        // already holds its project; otherwise it only logs. An empty meetingId lets
        // CreateRoomAndOpen generate an ID.
        UserNetworkManager.GetProcedureById(procedureIdentifier, ApplicationConfig.ActiveDomain).Then(procedure =>
        {
            ApplicationConfig.ActiveProcedure = procedure;

            if (GetController<KnowledgeBaseController>().HasProject(procedure.ProjectRef, out var project))
            {
                CreateRoomAndOpen(procedure, project, meetingId);
            }
            else
            {
                Debug.LogError("Can't find project " + procedure.ProjectRef);
            }
        }).Fail((e) =>
        {
            Debug.Log("e");
        });
    }

    /// <summary>
    /// open nw room and load the selected digital twin in the conference room host
    /// </summary>
    /// <param name="procedure"></param>
    /// <param name="project"></param>
    public void CreateRoomAndOpen(Procedure procedure, Project project, string meetingId = "")
    {
        // Set the active procedure and project
        SELVEVIK.Static.ApplicationConfig.DigitalTwinIdentifier = procedure.ProcedureIdentifier;
        SELVEVIK.Static.ApplicationConfig.DigitalTwinName = procedure.ProcedureName;
        SELVEVIK.Static.ApplicationConfig.ActiveProject = project;
        ApplicationConfig.ActiveProcedure = procedure;

        // Generate a random ID if no meeting ID is provided
        string id = string.IsNullOrEmpty(meetingId) ? VirtualRoomManager.GenRoomId() : meetingId;

        // Create a new virtual room
        var promise = SupportRoomNetworkManager.CreateVirtualRoom(new SupportRoomData("virtualRoom" + id, id, "", false, "")
        { ProcedureRef = procedure.ProcedureIdentifier }).Then(res =>
        {
            // Round-trips the response through JSON to turn the untyped result into
            // SupportRoomData.
            SupportRoomData room = JsonConvert.DeserializeObject<SupportRoomData>(JsonConvert.SerializeObject(res));
            ApplicationConfig.virtualRoomId = id;
            SELVEVIK.Static.ApplicationConfig.virtualRoomId = id;
            ApplicationConfig.isVirtualRoomHost = true;
            SELVEVIK.Static.ApplicationConfig.isVirtualRoomHost = true;
            SELVEVIK.Static.ApplicationConfig.activeSupportRoom = room;

            // Load the selected procedure
            LoadProcedure(procedure, procedure != null);

            // Join the created room
            RemoteConnectionInterface.Instance.JoinRoom(id);
        });

        promise.Fail(e =>
        {
            Debug.LogError("Failed to create room");
            MaterialUI.ToastManager.Show("Failed to create room", 2f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
        });
    }

    #endregion Create Virtual Room
    // get all projects for dropdown filter and project cards
    private IEnumerator FetchAllProjects()
    {
        // Waits one frame at a time until the knowledge base reports its projects loaded, then
        // draws them once. The coroutine stops if this component is destroyed first.
        var knowledgeBaseController = GetController<KnowledgeBaseController>();

        while (!knowledgeBaseController.IsProjectsLoaded)
            yield return null;

        var projects = knowledgeBaseController.GetProjects;

        viewer.Draw(new DigitalTwinsSelectionData
        {
            AllProjects = projects,
        });
    }

    private void LoadProcedure(Procedure procedure, bool save)
    {
        // The current active project and runtime project reference are saved first, so a failed
        // fetch restores them, while a successful one switches both to the procedure's project.
        Debug.Log($"Getting project {procedure.ProjectRef}");
        var activeProcedure = ApplicationConfig.ActiveProject;
        var projectRef = SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef;

        ProjectNetworkManager.GetProject(procedure.ProjectRef).Then(projRes =>
        {
            SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef = procedure.ProjectRef;
            ApplicationConfig.ActiveProject = projRes;
        }).Fail(err =>
        {
            ApplicationConfig.ActiveProject = activeProcedure;
            SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef = projectRef;
            Debug.Log($"Failed to get project {err}");
        }).Finally(()=> 
        { 
            // Runs after success or failure, so the procedure loads even when its project could
            // not be fetched. The twin opens on its own, with no procedure to run in it.
            GetController<KnowledgeBaseItemsController>().LoadProcedureAndClosePrev(procedure, null, save);
        });
    }

    public void OpenScheduledMeeting(ScheduleCreationFormData meetingData)
    {
        // Tries the meeting ID as an existing room. The fallback runs when the join fails for any
        // reason other than status 533, and it creates a room with that ID around the meeting's
        // item.
        JoinVirtualRoom(meetingData.MeetingID, () =>
        {
            CreateVirtualRoom(meetingData.ItemIdentifier, meetingData.MeetingID);
        });
    }
}
