/*
 * Marker description with default MessageId 2. Its colour is serialized as a Vector3. The
 * JsonIgnore fields stay local and are not written to JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class MarkerInfo
{
    public int MessageId = 2;
    public SupportARFrameInformation CamFrameInformation;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector2 RayOutPos;
    public int MarkerType;
    public string MarkerId;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector3 MarkerPos;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector3 MarkerEuler;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector3 MarkerColor;


    /// <summary>
    /// Because it is ignored, this field is not restored when the object is read from JSON.
    /// </summary>
    [JsonIgnoreAttribute]
    public Color MarkerColorRef;

    public float MarkerRotation;

    [JsonIgnoreAttribute]
    public List<Vector3> DrawMarkerPos = new List<Vector3>();    
    
    /// <summary>
    /// Defaults to -1, and stays -1 after deserialization because it is ignored.
    /// </summary>
    [JsonIgnoreAttribute]
    public int RecivedFromRemoteId = -1;
}
