/*
 * Declares the serializable payloads exchanged in a virtual room. Every class except MediaState
 * derives from VirtualSocketData, which carries sender, room, event type and recipient list. Each
 * subclass adds the fields for one kind of change, such as user joins, camera and hand poses, tool
 * transforms, highlight, isolate, x-ray, cross-section, measurement, procedure state and media
 * playback. Several fields start from constructed defaults, so a new payload has no null
 * transforms or lists in those slots.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Interactions;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;

[Serializable]
public class VirtualSocketData
{
    public string senderId;
    public int eventType;
    /// <summary>
    /// Starts empty rather than null so recipients can be added directly.
    /// </summary>
    public List<string> sendTo = new List<string>();
    public string roomId;
    public string EventType;
}

[Serializable]
public class VirutaluserNewData : VirtualSocketData
{
    public string userId;
    public string userName;
    public string userIcon;
    public string background;
    /// <summary>
    /// Default to an empty URL and right-handed, so they hold these values when a sender leaves
    /// them unset.
    /// </summary>
    public string AvatarModelUrl = "";
    public bool IsRightHanded = true;
    public int UserBodyType;
    public bool isHost;
    public string originalHost;
    public bool isTempHost;
    public DateTime roomJoinTime;
}

[Serializable]
public class ExtractedToolTransformData : VirtualSocketData
{
    public string objectId;
    public SerializedTransform newTransform = new SerializedTransform(false, false);
}

public class MultipleExtractedToolTransformData : VirtualSocketData
{
    /// <summary>
    /// Holds each tool's data as a string, unlike the single-tool message that carries a
    /// SerializedTransform.
    /// </summary>
    public List<string> toolsData = new List<string>();
}


[Serializable]
public class FollowRequestData : VirtualSocketData
{
    public bool follow;
}

[Serializable]
public class VirtualUserChangeData : VirtualSocketData
{
    /// <summary>
    /// Each pose slot is pre-constructed, so unset slots are default transforms rather than null.
    /// </summary>
    public SerializedTransform cameraTransform = new SerializedTransform();
    public bool isRightHandPointing;
    public bool isLeftHandPointing;
    public SerializedTransform pointToTransform = new SerializedTransform();
    public SerializedTransform leftHandTransform = new SerializedTransform();
    public SerializedTransform rightHandTransform = new SerializedTransform();
}

[Serializable]
public class HightlightChangeData : VirtualSocketData
{
    public string objectId;
    public HighlightOptions options;
    public bool isHightlight;
    public SerializedColor color = new SerializedColor();
}

[Serializable]
public class IsolateData : VirtualSocketData
{
    public List<string> guids;
    /// <summary>
    /// Two flags go with the id list: whether the objects are isolated and whether they are hidden.
    /// </summary>
    public bool isIsolated;
    public bool setHidden;
}

[Serializable]
public class XrayObjectItemData : VirtualSocketData
{
    public List<string> objects;
    public bool xray;
}

[Serializable]
public class MetaDataPanelData : VirtualSocketData
{
    public string objectsWitMetaData;
    /// <summary>
    /// The objects are sent as one string, not a list.
    /// </summary>
    public bool isPanelOpen;
}

[Serializable]
public class CrossSectionChangeData : VirtualSocketData
{
    /// <summary>
    /// Carries the cross-section box pose plus whether it is active and currently being dragged.
    /// </summary>
    public SerializedTransform boundBoxTransform = new SerializedTransform();
    public bool activated;
    public bool dragging;
}

[Serializable]
public class MeasureData : VirtualSocketData
{
    /// <summary>
    /// Each end point has its own flag, so a measurement can be sent with only the start fixed.
    /// </summary>
    public bool isStartSet;
    public bool isEndSet;

    public SerializedTransform startPoint = new SerializedTransform();
    public SerializedTransform endPoint = new SerializedTransform();
}

[Serializable]
public class OperationActionData : VirtualSocketData
{
    public int operationID;
    public bool operationState;
    public string interactionModuleName;
}

[Serializable]
public class CustomBtnData : VirtualSocketData
{
    public int deviceId;
    public int customBtnId;
    public bool state;
}

[Serializable]
public class StaticActionData : VirtualSocketData
{
    public int deviceId;
    public SELVEVIK.RuntimeManagment.Managers.DeviceUI.ACTION_TYPE actionType;
    public bool state;
}

[Serializable]
public class MainObjChangeData : VirtualSocketData
{
    public SerializedTransform transform = new SerializedTransform(true, false);
}

[Serializable]
public class VirtualUserPermissionChangeData : VirtualSocketData
{
    public VirtualUserPermissions permissions = new VirtualUserPermissions();
}

[Serializable]
public class HostData : VirtualSocketData
{
    public string userId;
    public bool isTemp;
    public string originalHost;
}

[Serializable]
public class SelectedProcedureData : VirtualSocketData
{
    public string ProcedureIdentifier;
    public ThreeDProceduresMod mode;
}

/// <summary>
/// Not a socket message itself; VirtualRoomStateData embeds it twice.
/// </summary>
[Serializable]
public class MediaState
{
    public bool IsButtonsEnabled;
    public bool IsMediaMaximized;
    public bool IsPDFMaximized;
    public bool IsMediaInfoOpen;
    public bool IsStepTextPanelOpen;
    public bool UseTextToSpeech;
    public bool IsTTSPlaying;
    public bool IsVideoPlaying;
    public bool IsVideoMute;
    public float VideoSliderDelta;
    /// <summary>
    /// TextRectPosition defaults to 1, while every other media field starts at zero or false.
    /// </summary>
    public float TextRectPosition = 1;
    public bool IsWarningOkPressed;
    public int PDFPage;
    public float PDFZoomFactor;
    public float PDFRectHorizontalPosition;
    public float PDFRectVerticalPosition;
    public bool IsAttachmentChanged;
    public int ActiveAttachment;
}

[Serializable]
public class VirtualRoomStateData : VirtualSocketData
{
    public string ProcedureIdentifier;
    public ThreeDProceduresMod mode;
    public List<string> PlayedNodes;
    public List<bool> PlayedNodesIsBack;
    public Dictionary<string, int> ConfirmedWarningPopups;
    public float delta;
    public DateTime sendTime;
    public bool ForceUpdate;
    public bool IsPaused;
    public bool NeedToConfirmPopups;
    /// <summary>
    /// Nullable, so the state can carry no node option choice at all, distinct from choice 0.
    /// </summary>
    public int? NodeOptionsChoice;
    public bool WaitingForCameraMovement;
    /// <summary>
    /// Holds the main media state and, separately, the media state of a warning popup.
    /// </summary>
    public MediaState MediaState;
    public MediaState WarningPopupMediaState;
}

[Serializable]
public class ProcedurePauseStateData : VirtualSocketData
{
    public bool IsPaused;
}

[Serializable]
public class ProjectData : VirtualSocketData
{
    public List<SELVEVIK.Data.Procedure> ProjectProcedures;
    public string ProjectKey;
}

[Serializable]
public class InputImageData : VirtualSocketData
{
    /// <summary>
    /// Carries the image as a byte array.
    /// </summary>
    public byte[] Sprite;
}

[Serializable]
public class ProcedureCamraAttachStateData : VirtualSocketData
{
    public bool IsAttached;
}

[Serializable]
public class VirtualRoomInitData : VirtualSocketData
{
    public bool IsProcedureCameraAttached;
    public SerializedTransform CameraManagerLocation;
    public float CameraDistance;
}

[Serializable]
public class PartsCatalogChangedData : VirtualSocketData
{
    public bool IsCAD;
}

[Serializable]
public class CustomInteractionsData : VirtualSocketData
{
    public Dictionary<string, CustomInteractionData> customInteractionsData;
}
[Serializable]
public class IsolateSceneObjectListItemDataOld :VirtualSocketData
{
    public string Id;
    public bool needToIsolate;
}
[Serializable]
public class SparePartsOnlyData : VirtualSocketData
{
    public bool IsSparePartsOnly;
}
