/*
 * Models a task for JSON exchange, including assignees, comments, checklist items and attached
 * procedures. Procedures travel as ids, while the full objects are read from a separately named
 * property or fetched by GetProcedures. RTL text and subTasks are runtime-only and are not
 * serialized.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

    [Serializable]
    public class TaskData
    {
        public string ProjectRef = "";
        /// <summary>
        /// DateTime.MinValue marks timestamps that have not been set.
        /// </summary>
        public DateTime CreatedIn = DateTime.MinValue;
        public DateTime LastUpdated = DateTime.MinValue;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore,PropertyName = "_id")] public string id;
        public string HeadLine = "";
        public string TaskBody = "";
        
        /// <summary>
        /// Not serialized, so these stay empty until set at runtime.
        /// </summary>
        [JsonIgnore] public string HeadLineRTL = "";

        [JsonIgnore] public string TaskBodyRTL = "";
        public string TaskDataIdentifier;
        public List<AppUser> AssignedTo = new List<AppUser>();
        /// <summary>
        /// In JSON, full objects use "AttachedProceduresFull" and the id list uses the
        /// "AttachedProcedures" name. Both are left out when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore,PropertyName = "AttachedProceduresFull")]
        public List<Procedure> AttachedProcedures = new List<Procedure>();
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore,PropertyName = "AttachedProcedures")]
        public List<string> AttachedProceduresIds = new List<string>();
        
        public List<TaskComment> AttachedComments = new List<TaskComment>();
        public AppUser CreatedBy;
        public bool IsDeleted;

        public string DeleteDate;

        public string DeletedBy;
        public DateTime? DueDate;
        public bool IsCompleted;
        public bool IsDirty;
        public bool IsArchive;

        public string ArchiveDate;
        public string ArchivedBy;
        public bool IsLocked;
        public string ParentTask;
        /// <summary>
        /// Not serialized. Must be filled at runtime.
        /// </summary>
        [JsonIgnore] public List<TaskData> subTasks = new List<TaskData>();
        
        /// <summary>
        /// Read and written under the JSON name "Checklist".
        /// </summary>
        [JsonProperty(PropertyName = "Checklist")]
        public List<ChecklistItemData> checklistItems = new List<ChecklistItemData>();

        public string ChecklistTitle;

        public void GetProcedures(Action onComplete)
        {
            // Unlike ChecklistItemData, this has no empty-id check. onComplete is called only from
            // the Then continuation, after AttachedProcedures is replaced by the fetched list.
            TasksNetworkManager.GetProcedures(AttachedProceduresIds).Then(list =>
            {
                AttachedProcedures = list;
                onComplete.Invoke();
            });
        }
    }
