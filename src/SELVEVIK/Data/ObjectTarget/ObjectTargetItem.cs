using Newtonsoft.Json;
using SELVEVIK.Runtime.JsonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELVEVIK.Data.ObjectTarget
{
    /// <summary>
    /// Serialized as JSON; the Texture2D previews travel only as the two link fields, which reuse
    /// the texture names as their JSON keys.
    /// </summary>
    [Serializable]
    public class ObjectTargetItem
    {
        /// <summary>
        /// A fresh id is made for every new instance, so deserialization must overwrite it to keep
        /// the stored identity.
        /// </summary>
        public string ObjectTargetItemId = Guid.NewGuid().ToString();
        /// <summary>
        /// Title name of the object target suitable for publication
        /// </summary>
        public string ObjectTargetName;
        /// <summary>
        /// Id of the parts that inivcates that the Object Target should target the cersain Parts after placement
        /// </summary>
        public List<string> AffectedPartsId = new List<string>();
        /// <summary>
        /// Id of the parts to be cloned if Object Target is the Target type and for Shape Repair
        /// </summary>
        public List<string> TargetPartsId = new List<string>();
        /// <summary>
        /// The converter lets Newtonsoft write a Vector3 as plain components instead of walking its
        /// properties.
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        /// <summary>
        /// Defines the initial position of the camera once the Object Target will be selected
        /// </summary>
        public Vector3 InitialCameraViewPosition;
        /// <summary>
        /// Defines the initial rotation of the camera once the Object Target will be selected
        /// </summary>
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 InitialCameraViewRotation;
        /// <summary>
        /// How far away should the camera be from the Target or the Marker once selected
        /// Negative values indicate that the view is distant for the Object Target and to zoom in
        /// Positive values indicate that the view is closer for the Object Target and to zoom out
        /// </summary>
        public float ViewDistance = 1;
        /// <summary>
        /// Indicates whether marker can be selected through UI
        /// </summary>
        public bool CanBeSelected = true;
        /// <summary>
        /// Indicates whether the marker appears at the start of the procedure automatically
        /// </summary>
        public bool DefaultTracker;
        /// <summary>
        /// Indicates whether the marker should be placed from the list of available objects via UI 
        /// </summary>
        public bool AutoPlace;
        /// <summary>
        /// Indicates whether Object Target was find by the machine and positioned in the appropriate place in Unity space
        /// </summary>
        public bool CanBeVerified;
        /// <summary>
        /// Time of the last modification
        /// </summary>
        public DateTime ModifiedDate = DateTime.UtcNow;
        /// <summary>
        /// Image which is represent the object target before verification
        /// </summary>
        [JsonIgnore]
        public Texture2D AffectedPartsPreviewImage;
        /// <summary>
        /// Image which is represent the object target after verification
        /// </summary>
        [JsonIgnore]
        public Texture2D TargetPreviewImage;

        /// <summary>
        /// The JSON key matches the ignored texture field's name, so stored documents see
        /// "AffectedPartsPreviewImage" as a link string.
        /// </summary>
        [JsonProperty("AffectedPartsPreviewImage")]
        public string AffectedPartsPreviewImageLink;

        [JsonProperty("TargetPreviewImage")]
        public string TargetPreviewImageLink;

        /// <summary>
        /// Compare the item properties but not it's previews
        /// </summary>
        /// <param name="item"></param>
        public bool Equals(ObjectTargetItem item)
        {
            // The part id lists are compared by content and order; CanBeSelected, CanBeVerified
            // and ModifiedDate are not compared at all.
            return ObjectTargetItemId == item.ObjectTargetItemId &&
            ObjectTargetName == item.ObjectTargetName &&
            PartsIdEqual(AffectedPartsId, item.AffectedPartsId) &&
            PartsIdEqual(TargetPartsId, item.TargetPartsId) &&
            InitialCameraViewPosition == item.InitialCameraViewPosition &&
            InitialCameraViewRotation == item.InitialCameraViewRotation &&
            DefaultTracker == item.DefaultTracker &&
            AutoPlace == item.AutoPlace &&
            AffectedPartsPreviewImageLink == item.AffectedPartsPreviewImageLink &&
            TargetPreviewImageLink == item.TargetPreviewImageLink &&
            Math.Abs(ViewDistance - item.ViewDistance) <= Mathf.Epsilon;
        }

        private static bool PartsIdEqual(List<string> a, List<string> b)
        {
            if (a == b) return true;
            if (a == null || b == null) return false;
            return a.SequenceEqual(b);
        }

        /// <summary>
        /// On equal dates item2 is returned; throws if either item is null.
        /// </summary>
        public static ObjectTargetItem GetNewerByModifiedDate(ObjectTargetItem item1, ObjectTargetItem item2)
        {
            return item1.ModifiedDate > item2.ModifiedDate ? item1 : item2;
        }

        /// <summary>
        /// On equal dates item2 is returned, so for equal dates the newer and older calls return
        /// the same item.
        /// </summary>
        public static ObjectTargetItem GetOlderByModifiedDate(ObjectTargetItem item1, ObjectTargetItem item2)
        {
            return item1.ModifiedDate < item2.ModifiedDate ? item1 : item2;
        }

        /// <summary>
        /// Check whether the image link is a valid url
        /// </summary>
        /// <returns></returns>
        public static bool IsValidUrl(string url)
        {
            Uri uriResult;
            // Only absolute http or https links pass; relative paths, file URIs, null and empty
            // strings return false.
            return Uri.TryCreate(url, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }
    }

    public static class ObjectTargetItemExtensions
    {
        /// <summary>
        /// An item with a blank or whitespace name counts as null, even when it has an id.
        /// </summary>
        public static bool IsNull(this ObjectTargetItem item)
        {
            return item == null || string.IsNullOrWhiteSpace(item.ObjectTargetName);
        }

        public static bool IsNull(this List<ObjectTargetItem> items)
        {
            // True for a null or empty list, or when every entry is blank; a null entry is handled
            // by IsNull itself.
            return items == null || items.Count == 0 || items.TrueForAll(x => x.IsNull());
        }
    }
}
