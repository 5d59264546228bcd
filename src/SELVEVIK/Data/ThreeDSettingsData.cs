/*
 * Holds 3D view settings: logo, slicer and tooltip flags, an optional camera pose and distance, an
 * optional root start pose, and a background color stored as a Vector3. Nullable values stay null
 * when absent, and ProcedureId and Thumbnail are never serialized.
 */
using Newtonsoft.Json;
using Siccity.GLTFUtility.Converters;
using UnityEngine;

namespace SELVEVIK.Data
{
    public class ThreeDSettingsData
    {
        public string Logo;
        public bool AllowSlicer;
        public bool ShowTooltips = true;
        
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3? CameraLocationPosition;
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3? CameraLocationEuler;
        public float? ZDistance;
        
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3? RootStartPosition;
        
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3? RootStartEuler;
        
        [JsonIgnore]
        public string ProcedureId;
        [JsonIgnore] 
        public Sprite Thumbnail;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3? BackgroundColor;
    }
}
