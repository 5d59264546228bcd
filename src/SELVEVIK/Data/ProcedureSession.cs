using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELVEVIK.Data
{
    #region Procedure sessions
    /// <summary>
    /// The record of one run of a procedure: who ran it, on which device and in which mode, every
    /// node visited with what happened there, and the media taken on the way. It is kept in the
    /// "Active Procedure Session" variable while the run lasts, stored locally and sent whole to the
    /// server with ProcedureSessionSessionNetworkManager.UpdateProcedureSession.
    /// </summary>
    [Serializable]
    public class ProcedureSession
    {
        public string ProcedureSessionId;
        public string UserId;
        public string ProjectRef;
        public string ProcedureRef;
        public string ProcedureName;
        public ProcedureTypeEnum ProcedureType;
        /// <summary>
        /// The procedure as it was when the run started, serialized as JSON.
        /// </summary>
        public string OriginalProcedure;
        public string PayPerClickId;

        public DateTime StartTimeStamp;
        public DateTime EndTimeStamp;
        /// <summary>
        /// "completed" once the run is closed normally.
        /// </summary>
        public string AbandonedNode;

        public string Device;
        public string DeviceIdentifier;
        public string SessionType;
        public string ModeName;
        public bool IsTest;
        public MultiLanguage.Language ProcedureLanguage;

        public int Score;
        public int AppFeedbackScore;
        public int InstructionsFeedbackScore;

        public List<ProcedureSessionNodeEntry> DebrifNodeEntries = new List<ProcedureSessionNodeEntry>();
        public List<ProcedureSessionMediaEntry> SessionMedia = new List<ProcedureSessionMediaEntry>();
        /// <summary>
        /// The media given as input on each node during the run; SessionMedia is rebuilt from it.
        /// </summary>
        [JsonIgnore]
        public Dictionary<Node, ProcedureSessionMediaEntry> inputMedia = new Dictionary<Node, ProcedureSessionMediaEntry>();

        public string VideoFileId;
        public string LocalVideoFileId;
        public ProcedureSessionRuntimeManager.DoceboParams Docebo;

        /// <summary>
        /// Set once the server has the session as it stands; any later change clears it.
        /// </summary>
        public bool WasSynced;
    }

    /// <summary>
    /// One visit of a node in a procedure session.
    /// </summary>
    [Serializable]
    public class ProcedureSessionNodeEntry
    {
        public Node NodeRef;
        public DateTime NodeStarTime;
        public NodeInputParams InputParams;
        public List<NodeSubEvent> NodeSubEvents = new List<NodeSubEvent>();
    }

    /// <summary>
    /// Something that happened while a node was active, e.g. a wrong click or a warning the user
    /// acknowledged.
    /// </summary>
    [Serializable]
    public class NodeSubEvent
    {
        public string SubEventText;
        public DateTime SubEventTime = DateTime.Now;
        public bool IsError;
    }

    /// <summary>
    /// A file attached to a procedure session, with what it shows.
    /// </summary>
    [Serializable]
    public class ProcedureSessionMediaEntry
    {
        public FileSchema File;
        public string Description;

        public ProcedureSessionMediaEntry(FileSchema file, string description)
        {
            File = file;
            Description = description;
        }
    }
    #endregion
}
