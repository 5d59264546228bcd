/*
 * Serializable data classes for editor steps: a wait time, a screw motion, and move, rotate and
 * scale targets. Each of the last four names a scene object through a GameObjectRef and holds
 * TransformData. The "Set" buttons shown by the runtime inspector on TransformData and
 * GameObjectRef copy values from the first object in SceneObjectsListManager.ActiveGO. If the
 * manager instance is missing or nothing is selected, they show a toast and leave the fields
 * unchanged.
 */
using System;
using UnityEngine;
using SELVEVIK.Lists.SceneObjects;
using MaterialUI;
using RuntimeInspectorNamespace;

[Serializable]
public class WaitEditorData : DynamicEditorDataBase
{
    public float WaitTime;
}

[Serializable]
public class ScrewAnimimationEditorData: DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public Vector3 dir;
    public float Distance;
    public float Time;
    public bool IsTighten = true;
}

[Serializable]
public class MoveObjectToEditorData: DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public TransformData HideFrom;
    public TransformData To;
    public float Time;
}
[Serializable]
public class RotateObjectToEditorData : DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public TransformData HideFrom;
    public TransformData To;
    public float Time;
}

[Serializable]
public class ScaleObjectToEditorData : DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public TransformData HideFrom;
    public TransformData To;
    public float Time;
}

[Serializable]
public class TransformData
{
    public string Name = "WP";
    public Vector3 Position;
    public Vector3 Rotation;
    /// <summary>
    /// Defaults to one so that a new entry is not created at zero scale.
    /// </summary>
    public Vector3 Scale = Vector3.one;
    
    [RuntimeInspectorButton("Set", false, ButtonVisibility.InitializedObjects | ButtonVisibility.UninitializedObjects)]
    public void SetTransform()
    {
        if (!SceneObjectsListManager.Instance)
        {
            ToastManager.Show("Select Gameobject in parts list", null);
            return;
        }
        if (SceneObjectsListManager.Instance.ActiveGO.Count == 0)
        {
            ToastManager.Show("No Gameobject Selected", null);
            return;
        }
        // All three values are local to the parent, and rotation is stored as Euler angles. Only
        // index 0 is read, so with several objects selected the rest are ignored.
        Position = SceneObjectsListManager.Instance.ActiveGO[0].transform.localPosition;
        Rotation = SceneObjectsListManager.Instance.ActiveGO[0].transform.localEulerAngles;
        Scale = SceneObjectsListManager.Instance.ActiveGO[0].transform.localScale;
    }
}

[Serializable]
public class TransformDataLight
{
    public Vector3 Position;
    public Vector3 Rotation;
}

[Serializable]
public class GameObjectRef
{
    public string GameObjectName;
    public string GameObjectID;
    
    [RuntimeInspectorButton("Set", false, ButtonVisibility.InitializedObjects | ButtonVisibility.UninitializedObjects)]
    public void SetTransform()
    {
        if (SceneObjectsListManager.Instance)
        {
            if (SceneObjectsListManager.Instance.ActiveGO.Count > 0)
            {
                GameObjectName = SceneObjectsListManager.Instance.ActiveGO[0].name;
                GameObjectID = SceneObjectsListManager.Instance.ActiveGO[0].GetComponent<SELVEVIK.Tools.InteractableObject>().ObjectData.GameobjectGUID;
            }
            else
            {
                ToastManager.Show("No Gameobject Selected", null);
            }
        }
        else
        {
            ToastManager.Show("Select Gameobject in parts list", null);
        }
        
    }
}
