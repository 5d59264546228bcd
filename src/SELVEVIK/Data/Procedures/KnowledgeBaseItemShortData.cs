/*
 * Short listing entry for a knowledge base item, read from JSON whose keys use Procedure-based
 * names.
 */
using Newtonsoft.Json;
using System;

namespace SELVEVIK.Data.Procedures
{
    [Serializable]
    public class KnowledgeBaseItemShortData
    {
        /// <summary>
        /// The JSON key ProcedureName fills ItemName; the other renamed fields map the same way.
        /// </summary>
        [JsonProperty(PropertyName = "ProcedureName")]
        public string ItemName;
        public string ThumbnailUrl;
        [JsonProperty(PropertyName = "ProcedureType")]
        public string ItemType;
        [JsonProperty(PropertyName = "ProcedureIdentifier")]
        public string ItemIdentifier;
        [JsonProperty(PropertyName = "ProjectRef")]
        public string ProjectIdentifier;
        [JsonProperty(PropertyName = "IsMirrored")]
        public bool IsMirrored;
    }
}
