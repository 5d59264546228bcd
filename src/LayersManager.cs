/*
 * Keeps a code-side list of Unity layer indices, checks it against the layer names set in the
 * project, and builds and prints the int bit masks that Unity's layer APIs take. The static
 * constructor runs once, on first use of the class. It snapshots the 32 project layer names and
 * the enum's names into two index-aligned lists, and VerifyLayers and GetLayerName read only those
 * lists. The mask helpers set bit n for layer n.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Text;

public static class LayersManager
{
    private static  List<string> sceneLayers;
    private static  List<string> enumLayers;  
    /// <summary>
    /// Unity supports layers 0 to 31, so both lists always have exactly this many slots.
    /// </summary>
    private const int   NLayers = 32;
    /// <summary>
    /// Indices 0 to 7 count as Unity's own, and VerifyLayers does not require them to appear in the
    /// enum.
    /// </summary>
    private const int   UNITY_RESERVED_LAYERS = 7;
   
    static LayersManager()
    {
        PopulateLayers();
    }

    private static void PopulateLayers()
    {
        // First get all layers from settings
        string[] unityLayers = new string[NLayers];
        for (int l = 0; l < NLayers; ++l)
        {
            unityLayers[l] = LayerMask.LayerToName(l);
        }
        sceneLayers = new List<string> (unityLayers);

        // Now get all ints from our Layer enumerator
        string[] enumNames = new string[NLayers];
        // Enum values index the array directly. Indices with no enum member, such as 3, 8, 27 and
        // 28, stay null.
        foreach (Layer layer in Enum.GetValues(typeof(Layer)))
        {
            enumNames[(int)layer] = layer.ToString();
        }
        enumLayers = new List<string>(enumNames);
    }
    public static bool VerifyLayers(bool printLog = true)
    {
        bool res = true;
        // For each index: both named but different is an error, and a project name above index 7
        // with no enum member is an error. An enum member with no project name is only logged and
        // keeps the result true. Example: an unlisted project layer at index 8 gives false, but
        // one at index 3 does not.
        for (int l = 0; l < NLayers; l++)
        {
            if (!string.IsNullOrEmpty(sceneLayers[l]))
            {
                if (!string.IsNullOrEmpty(enumLayers[l]))
                {
                    if (sceneLayers[l] != enumLayers[l])
                    {
                        // bad
                        if (printLog)
                        {
                            Debug.LogError("Layer " + sceneLayers[l] + " already registerd to Layers Manager as " + enumLayers[l] + "!!!");
                        }
                        res = false;
                    }
                }
                else if(!IsReserved((Layer)l))
                {
                    if (printLog)
                    {
                        Debug.LogError("Layer " + sceneLayers[l] + " appears in scene but is not registered in Layers Manager!");
                    }
                    res = false;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(enumLayers[l]))
                {
                    if (printLog)
                    {
                        Debug.Log("Layer " + enumLayers[l] + " registered to Layers Manager but is not in scene.This may be OK");
                    }
                }
            }
        }
        return res;
    }
    
    private static bool IsReserved (Layer layer)
    {
        return ((int)layer) <= UNITY_RESERVED_LAYERS;
    }

    public static int GetLayerMask(Layer layer)
    {
        // UI is 5, so its mask is 1 << 5 = 32.
        return 1 << (int)layer;
    }

    /// <summary>
    /// Given a number of layers, return uniformed layer mask. Can be passed to raycasts, etc. 
    /// </summary>
    public static int GetLayerMask(params Layer[] layers)
    {
        // An empty argument list gives 0, a mask that matches no layer.
        int res = 0;
        foreach (var l in layers)
        {
            res |= GetLayerMask(l);
        }
        return res;
    }
    public static int AddToLayerMask (int mask, params Layer[] layers)
    {
        foreach (var l in layers)
        {
            mask |= GetLayerMask(l);
        }
        return mask;
    }
    public static int RemoveFromLayerMask(int mask, params Layer[] layers)
    {
        foreach (var l in layers)
        {
            // Clears each layer's bit; bits that are already clear stay clear.
            mask &= ~GetLayerMask(l);
        }
        return mask;
    }
    public static int GetExcludingLayerMask(params Layer[] layers)
    {
        // Takes the bitwise complement. Excluding only UI gives every bit but bit 5, which as an
        // int is -33; excluding nothing gives -1, every layer.
        return ~GetLayerMask(layers);
    }
    public static bool IsLayerInMask(int mask, int layer)
    {
        var maskBitmap = new System.Collections.BitArray(new int[] { mask });
        // BitArray bit i is bit i of the int, and a layer outside 0 to 31 throws.
        return maskBitmap[layer];
    }
    public static string LayerMaskToString (int mask)
    {
        var maskBitmap = new System.Collections.BitArray(new int[] { mask });
        int count = 0;

        for (int i = maskBitmap.Length - 1; i >= 0; i--)
        {
            if (maskBitmap[i])
            {
                count++;
            }
        }
        // With more than 16 bits set, the unset layers are listed instead, after "All but ".
        // Exactly 16 set still lists the set ones.
        bool invert = count > maskBitmap.Length / 2;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (invert)
        {
            builder.Append("All but ");
        }

        // Walks from bit 31 down, so the highest layer comes first, and every name, the last
        // included, ends with ", ". Example: mask 33 gives "UI, Default, ", 0 gives an empty
        // string, and -1 gives just "All but ".
        for (int i = maskBitmap.Length - 1; i >= 0; i--)
        {
            int index = i;
            if (maskBitmap[i] && !invert || !maskBitmap[i] && invert)
            {
                builder.Append(GetLayerName(index) + ", ");
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Wrapper for GetLayerNameEnum and GetLayerNameScene.Try to return a name for the layer as registered to the game's code,otherwise returns name of scene
    /// </summary>
    public static string GetLayerName (int layer)
    {
        // Falls back to the project name, which can itself be empty for an unnamed layer.
        if (string.IsNullOrEmpty(LayersManager.enumLayers[layer]))
        {
            return GetLayerNameScene(layer);
        }
        return GetLayerNameEnum(layer);
    }
    public static string  GetLayerNameEnum (int layer)
    {
        if (!string.IsNullOrEmpty(LayersManager.enumLayers[layer]))
        {
            return LayersManager.enumLayers[layer];
        }
        // Reached only for indices with no enum member.
        return string.Format("Layer {0}", layer);
    }
    public static string GetLayerNameScene(int layer)
    {
        return LayerMask.LayerToName(layer);
    }

    public enum Layer
    {
        // defutl settings of Unity
        Default = 0,
        TransparentFX = 1,
        Ignore_Raycast = 2,
        Water = 4,
        UI = 5,

       
        CameraFeed = 9,
        VideoBackground = 10,

        DrawingLayer = 11, // 2D drawing layer

        CullingSmallMain = 12,
        CullingMediumMain = 13,
        CullingSmallIso = 14,
        CullingMediumIso = 15,

        SpatialPoint = 16,
        Spatial = 17,

        FusionReserved1 = 18,
        FusionReserved2 = 19,
        FusionReserved3 = 20,

        // layers for annotations
        Annotations = 21,

        Slicer = 22,

        RuntimeHandles_reserved1 = 23,
        RuntimeHandles_reserved2 = 24,
        RuntimeHandles_reserved3 = 25,
        RuntimeHandles_reserved4 = 26,
        
        IsoLayer = 29,
        PartIsoLayer = 30,
        XR_Raycast = 31,
    }
}
