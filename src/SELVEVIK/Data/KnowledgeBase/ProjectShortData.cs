/*
 * Describes one project in brief for JSON exchange: its name, thumbnail link, identifier and short
 * entries for its knowledge base items.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data.KnowledgeBase
{
    [Serializable]
    public class ProjectShortData
    {
        public string ProjectName;
        /// <summary>
        /// Stored JSON uses "ProjectCoverImageThumb" for this field.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectCoverImageThumb")]
        public string ThumbnailUrl;
        public string ProjectIdentifier;
        /// <summary>
        /// Each entry reads procedure-named JSON keys, such as "ProcedureName".
        /// </summary>
        public List<Procedures.KnowledgeBaseItemShortData> KnowledgeBaseItems;
    }
}
