/*
 * Describes a virtual room library item: its name, holder, image, bounds, 2D view and optional
 * bounding box, rotation and scale limits. It also defines the serializable limit classes and a
 * named group of items.
 */
using System;
using System.Collections.Generic;
using EasyEditor;
using UnityEngine;

public class VirtualRoomLibItem : MonoBehaviour
{
    public string ItemName;
    public GameObject ItemHolder;
    public Sprite ObjectImg;
    public Bounds ObjectBounds;
    public GameObject Object2DView;
    public bool DoOverrideBoundingBox = false;
    public BoxCollider BoundingBoxOverride = null;
    public RotationConstraints RotationConstraints = null;
    public ScaleConstraints ScaleConstraints = null;

    /// <summary>
    /// Recomputes ObjectBounds from this GameObject through GetMaxBounds; nothing else in this
    /// class refreshes the stored value.
    /// </summary>
    [Inspector]
    public void GetObjectBounds()
    {
        this.ObjectBounds = SELVEVIK.Tools.Functions.GetMaxBounds(gameObject);
    }
}


[Serializable]
public class RotationConstraints
{
    public bool X = true;
    public bool Y = true;
    public bool Z = true;
}

[Serializable]
public class ScaleConstraints
{
    public bool Enable = true;
    /// <summary>
    /// By default the range runs from 0.1 to 2.
    /// </summary>
    public float MinScale = .1f;
    public float MaxScale = 2f;
}

[Serializable]
public class VirtualRoomLibItemGroup
{
    public string GroupName;
    public List<VirtualRoomLibItem> VirtualRoomLibItems;
}
