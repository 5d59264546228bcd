// Stand-in for the Unity engine (UnityEngine): the small enums of the core types.
using System;

namespace UnityEngine
{
    /// <summary>Whether SendMessage logs an error when no script takes the message.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    /// <summary>The space a Transform's Translate/Rotate works in.</summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum FindObjectsSortMode
    {
        None = 0,
        InstanceID = 1
    }
}
