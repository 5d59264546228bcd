/*
 * Serializable editor data for one object: a start transform, waypoint transforms, a time value
 * and highlight settings.
 */
using System;
using SELVEVIK.Data;
using UnityEngine;

[Serializable]
public class MoveObjectEditorData : DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public TransformData From;
    public TransformData[] Waypoints;
    public float Time;
    public bool DoHighlight;
    public Color HighlightColor;
}
