/*
 * Holds the serializable settings of a digital twin item: a name defaulting to "New item",
 * description, thumbnail URL, publish and feature flags, and its supported roles.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace SELVEVIK.Data
{

    [Serializable]
    public class DigitalTwinItemSettings
    {
        public string ItemName = "New item";
        public string Description;
        public string ThumbnailUrl;
        public bool IsPublished;
        public bool SupportSlicer;
        public bool HidePartsNames;
        public bool AllowAR;
        public HashSet<string> SupportedRoles;

        public string digitalTwin;
    }
}
