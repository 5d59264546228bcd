/*
 * Serializable marker-drawing message with default MessageId 3. Json.NET converters write its
 * vector fields and colour field in a component form.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class DrawMarkerMessage
{
    public int MessageId = 3;
    public SupportARFrameInformation CamFrameInformation;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector2 RayOutPos;
    public int MarkerType;
    public string MarkerId;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector3 MarkerPos;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public Vector3 MarkerEuler;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.ColorConverter))]
    public  Color MarkerColor;

    [JsonConverter(typeof(Newtonsoft.Json.Converters.VectorConverter))]
    public System.Collections.Generic.List<Vector3> MarkerAdditivePoints = new System.Collections.Generic.List<Vector3>();

}
