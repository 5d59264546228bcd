/*
 * Holds static debug flags that setSecret switches on when given a matching key; nothing here
 * switches them off.
 */
using UnityEngine;

public class DebugConfig
{
    public static bool KeepMarkerMaterials = false;
    public static bool ShowClearMeshBtn = false;

    public static void setSecret(string key)
    {
        if (key == "markmat")
        {
            KeepMarkerMaterials = true;
        }
        if (key == "clrmsh") {
            ShowClearMeshBtn = true;
        }
    }
}
