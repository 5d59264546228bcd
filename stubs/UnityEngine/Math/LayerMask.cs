// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit mask over the 32 layers, and the
// layer names of the project's settings: the engine's built-in layers, the layers of the project's
// LayersManager.Layer at the same numbers, and the other names the code asks for in free slots.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        private static readonly string[] layerNames = BuildLayerNames();

        private static string[] BuildLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "MeshRebuild";
            names[9] = "CameraFeed";
            names[10] = "VideoBackground";
            names[11] = "DrawingLayer";
            names[12] = "CullingSmallMain";
            names[13] = "CullingMediumMain";
            names[14] = "CullingSmallIso";
            names[15] = "CullingMediumIso";
            names[16] = "SpatialPoint";
            names[17] = "Spatial";
            names[18] = "FusionReserved1";
            names[19] = "FusionReserved2";
            names[20] = "FusionReserved3";
            names[21] = "Annotations";
            names[22] = "Slicer";
            names[23] = "RuntimeHandles_reserved1";
            names[24] = "RuntimeHandles_reserved2";
            names[25] = "RuntimeHandles_reserved3";
            names[26] = "RuntimeHandles_reserved4";
            names[29] = "IsoLayer";
            names[30] = "PartIsoLayer";
            names[31] = "XR_Raycast";
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = names[i] ?? string.Empty;
            }
            return names;
        }

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The name of a layer; empty for an unnamed layer or a number outside 0..31.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= layerNames.Length)
            {
                return string.Empty;
            }
            return layerNames[layer];
        }

        /// <summary>The number of a named layer; -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
