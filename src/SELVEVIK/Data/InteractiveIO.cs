/*
 * Declares the serializable data that describes interactions: one parameter class per kind of
 * value, each built on a shared RequireInteraction flag, plus InteractiveIO, which holds an
 * interaction's IDs, name, description, value type and current values. Fields marked JsonIgnore,
 * such as previous values and Texture references, stay out of Newtonsoft.Json output.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace SELVEVIK.Data
{
    [Serializable]
    public class InteractionParamsbase
    {
        public bool RequireInteraction;
    }
    public class AnimationInteractionParams : InteractionParamsbase
    {
        public bool IsReverse;
    }

    public class BoolInteractionParams : InteractionParamsbase
    {
        public bool InteractionState = true;
    }

    /// <summary>
    /// Only FileId is written to JSON; PreviousValue holds a live Texture and is left out.
    /// </summary>
    public class TextureInteractionParams : InteractionParamsbase
    {
        [JsonIgnore] public Texture PreviousValue;
        public string FileId = "";
    }

    /// <summary>
    /// NewValue is serialized, while PreviousValue is excluded from JSON and starts at 0 when an
    /// instance is read back.
    /// </summary>
    public class NumberInteractionParams : InteractionParamsbase
    {
        public float NewValue;
        [JsonIgnore] public float PreviousValue;
    }

    [Serializable] public class SayTextInteractionParams
    {
        public string TextToSay = "";
        public float Length = 1;
        public bool WaitToFinnish = true;
    }

    [Serializable] public class StringInteractionParams
    {
        public string Text = "";
    }

    [Serializable] public class GoToProcedureInteractionParams
    {
        public string GoToProcedureId = "";
        public string GoToProcedureName = "";
        public bool WaitToFinnish = true;
    }

    [Serializable]
    public class InteractiveIO
    {
        [Tooltip("The server will read this interaction by it's ID, as long as this is not changed, it is safe to change the interaction's and position in the hierarchy.")] [ReadOnly] public string InteractiveStepID;
        [Tooltip("The path shows how the server reads the interaction's hierarchy.")][ReadOnly] public string InteractiveIOPath;
        [Tooltip("This is the project's token as read in the server.")]
        [ReadOnly] public string ProjectRef;
        [EasyEditor.Visibility("hasID", true)]
        [ReadOnly] public string ServerFileID = "";
        /// <summary>
        /// Only ServerFileID is written to JSON; localFileID is kept out of it.
        /// </summary>
        [JsonIgnore]
        [EasyEditor.Visibility("hasID", true)]
        [ReadOnly]
        public string localFileID = "";
        [ReadOnly] public bool HasID;
        [Tooltip("The server read's the interaction from this field. This is the name that will show When connecting the node editor to the interactions from Unity.")]
        [EasyEditor.Visibility("hasID", false)]
        [EasyEditor.Inspector(group = "Info", displayHeader = true)]
        public string ActionName;

        [Tooltip("A description for the interactions designers, this will only be seen in Unity's inspector.")]
        [TextArea(2, 30)]
        public string ActionDescription;

        public InteractionValueTypeEnum InteractionValueType = InteractionValueTypeEnum.Animation;
        
        
        [ReadOnly] public bool InteractionBoolValue;
        /// <summary>
        /// The previous values and live textures exist at runtime only; of the texture data, only
        /// InteractionTextureFileId and InteractionPreviewLink remain in JSON.
        /// </summary>
        [ReadOnly] [JsonIgnore] public string PreviousInteractionBoolValue;

        [ReadOnly] public string InteractionPreviewLink;
        [ReadOnly] public string InteractionTextureFileId;
        [ReadOnly] [JsonIgnore] public Texture InteractionTextureValue;
        [ReadOnly] [JsonIgnore] public Texture PreviousInteractionTextureValue;
    }
}
