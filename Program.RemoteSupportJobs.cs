using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The objects the remote-support jobs run on beyond the call's own (issue 38): the marking surface
/// on a peer's video, the chat's openers, the picture notes' openers and camera, and the screen
/// share manager.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// A tile's marking surface: the raycaster on the video's raw image, which it reads its texture
    /// from, and the pointer events it handles through the video's event trigger (a press, a click,
    /// a drag's begin and end); the tile's draw button, which opens the draw menu, is a toggle.
    /// </summary>
    private static ChalkBoardRaycaster ChalkBoardOnVideo(RemoteViewHolder tile)
    {
        Get<FrontlineButton>(tile, "drawButton").isToggle = true;
        GameObject video = tile.VideoHolderRef.gameObject;
        var raycaster = video.AddComponent<ChalkBoardRaycaster>();
        raycaster.ThisRawImage = tile.VideoHolderRef;
        var trigger = video.AddComponent<EventTrigger>();
        UnityEventTools.AddPersistentListener(Trigger(trigger, EventTriggerType.PointerDown), raycaster.OnMouseD);
        UnityEventTools.AddPersistentListener(Trigger(trigger, EventTriggerType.PointerClick), raycaster.OnClick);
        UnityEventTools.AddPersistentListener(Trigger(trigger, EventTriggerType.BeginDrag), raycaster.OnBeginDrag);
        UnityEventTools.AddVoidPersistentListener(Trigger(trigger, EventTriggerType.EndDrag), raycaster.OnEndDrag);
        return raycaster;
    }

    /// <summary>
    /// The call's: the drawing the support AR manager copies for a freehand line (its line and the
    /// points it follows), drawn by a peer or on a peer's paused video.
    /// </summary>
    private static void AddRemoteSupportJobsCallObjects(SupportARManager supportAR)
    {
        supportAR.DrawMarkerPrefab = Prefab<DrawMarkerManager>("Draw Marker", drawing =>
        {
            drawing.LineRef = drawing.gameObject.AddComponent<LineRenderer>();
            drawing.LineRef.sharedMaterial = new Material(Shader.Find("Standard"));
            drawing.LinePoints = new System.Collections.Generic.List<Vector3>();
        }).gameObject;
    }

    /// <summary>The trigger's entry for the event.</summary>
    private static EventTrigger.TriggerEvent Trigger(EventTrigger trigger, EventTriggerType type)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        trigger.triggers.Add(entry);
        return entry.callback;
    }
}
