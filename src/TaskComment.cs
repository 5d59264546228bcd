/*
 * Models task comments for JSON. The id is written as "_id" and left out when null. A wrapper
 * nests one comment under "newComment". Init copies selected fields from another comment.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;


    [Serializable]
    public class TaskCommentWrapper
    {
        public TaskComment newComment;
    }
    
    [Serializable]
    public class TaskComment
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore,PropertyName = "_id")]
        public string _id;
        public AppUser CreatedBy;
        public string Body;
        public DateTime CreatedIn;
        /// <summary>
        /// New comments start as synced.
        /// </summary>
        public bool Synced = true;
        public List<string> Attachments;
        public byte[] OfflineData;
        public bool IsDeleted;
        public bool IsSystemMsg;
        public bool IsEdited;
        /// <summary>
        /// Copies only six fields. Synced, OfflineData, IsSystemMsg and IsEdited keep this
        /// instance's values. Attachments then shares the same list object as the source.
        /// </summary>
        public void Init(TaskComment t)
        {
            _id = t._id;
            CreatedBy = t.CreatedBy;
            Body = t.Body;
            CreatedIn = t.CreatedIn;
            Attachments = t.Attachments;
            IsDeleted = t.IsDeleted;
        }
    }
