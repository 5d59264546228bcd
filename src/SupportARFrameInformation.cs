/*
 * Serializable per-frame AR metadata for JSON: session, device and user ids, frame number,
 * orientation, stream flags, and camera-to-world and projection matrices through
 * Matrix4x4ConverterFixed. Resolution goes through VectorConverter. MultiSupportARFrameInformation
 * bundles several frames under the MultiARData message id. Both store their message ids as ints
 * cast from SupportARMessageType.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

[Serializable]
public class SupportARFrameInformation
{
    public int MessageId = (int)SupportARMessageType.ARData;
    public string SessionID;
    public string DeviceGUID = "";
    public string UserId;
    public int FrameId;
    public ScreenOrientation ScreenOrientation;
    public bool IsGuest;
    public bool IsStreamFlipped;
    public bool IsVideo = true;
    public bool isMuted;
    public string DeviceName = "";
    public bool IsHighResSupported;
    [JsonConverter(typeof(Matrix4x4ConverterFixed))]
    public Matrix4x4 Camera2WorldMatrix;
    [JsonConverter(typeof(Matrix4x4ConverterFixed))]
    public Matrix4x4 ProjectionMatrix;
    public SupportArSystemType SupportArSystemType;
    [JsonConverter(typeof(VectorConverter))]
    public Vector2 Resolution;
    /// <summary>
    /// Excluded from JSON, so it stays local and is never transmitted.
    /// </summary>
    [JsonIgnore]
    public Color ColorId;
    public bool IsScreenShare;
    public bool IsFrontCamera;
}

[Serializable]
public class MultiSupportARFrameInformation
{
    public int MessageId = (int)SupportARMessageType.MultiARData;
    public System.Collections.Generic.List<SupportARFrameInformation> MsgSupportARFrameInformationList = new System.Collections.Generic.List<SupportARFrameInformation>();
}
