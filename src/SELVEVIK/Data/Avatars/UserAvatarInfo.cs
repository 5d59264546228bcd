using Newtonsoft.Json;
using SELVEVIK.Runtime.JsonUtils;
using System;
using UnityEngine;

namespace SELVEVIK.Data.Avatars
{
    /// <summary>
    /// Explicit values keep stored numbers stable if members are reordered.
    /// </summary>
    [Serializable]
    public enum AvatarType
    {
        Standard = 0,
        AR = 1,
        VR = 2,
        Hands = 3,
        Vector = 4,
        Head = 5,
        Immersive = 6,
        Laser = 7,
        Touch = 8,
        Pen = 9,
    }

    [Serializable]
    public class UserAvatarInfo
    {
        public string UserName;

        public bool IsRightHanded;

        public string AvatarModelUrl;

        /// <summary>
        /// Converter keeps Color in the project's shared JSON format.
        /// </summary>
        [JsonConverter(typeof(ColorConverterSELVEVIK))]
        public Color userColor;

        public AvatarType avatarType;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 AvatarPos;

        /// <summary>
        /// look at this target
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 HeadTarget;

        public bool IsHandActivated;

        /// <summary>
        /// Where the hand is pointing or wants to go
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 LeftHandTarget;

        /// <summary>
        /// Where the hand is pointing or wants to go
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 RightHandTarget;

        /// <summary>
        /// Check if we should see the pointer
        /// </summary>
        public bool PointerActive;

        /// <summary>
        /// Where the pointer direction lies
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 PointerLocation;

        /// <summary>
        /// Check if we should see the talking indicator
        /// </summary>
        public bool IsTalking;
    }
}
