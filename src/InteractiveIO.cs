/*
 * Inspector-facing data for one interactive step and its stored interaction values. Most fields
 * are ReadOnly in the editor. Some show only through Visibility attributes keyed on "hasID".
 * Textures, the previous bool value and localFileID are JsonIgnore, so only ids, the current bool
 * and the value type are written to JSON.
 */
using System;
using EasyEditor;
using Newtonsoft.Json;
using SELVEVIK.Data;
using UnityEngine;


    [Serializable]
    public class InteractiveIO
    {
        #region String Editor Fields
        [ReadOnly] public  string InteractiveStepID;

        [ReadOnly] public string InteractiveIOPath;

        [ReadOnly] public string ProjectRef;

        #region Action Inspector Properties 
        [ReadOnly]public bool HasID;

        [Visibility("hasID", true)]
        [Inspector(group = "Info", displayHeader = true)] 
        public string ActionName;

        [TextArea(2, 30)] public string ActionDescription;
	
        [ReadOnly] public bool InteractionBoolValue;

        /// <summary>
        /// Stored as a string, although the current value is a bool.
        /// </summary>
        [ReadOnly, JsonIgnore] public string PreviousInteractionBoolValue;
		
        [ReadOnly] public string InteractionTextureFileId;
		
        [ReadOnly, JsonIgnore]public Texture InteractionTextureValue;

        [ReadOnly, JsonIgnore]public Texture PreviousInteractionTextureValue;
		
        /// <summary>
        /// Serialized, unlike localFileID below.
        /// </summary>
        [Visibility("hasID", true)] [ReadOnly]public string ServerFileID = "";
        
        [JsonIgnore] [Visibility("hasID", true)][ReadOnly]public string localFileID = "";
        
        /// <summary>
        /// New instances default to the Animation value type.
        /// </summary>
        public InteractionValueTypeEnum InteractionValueType = InteractionValueTypeEnum.Animation;
        #endregion
        #endregion
    }
