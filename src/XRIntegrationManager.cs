/*
 * Holds public references to the AR session, the AR Foundation managers, two cameras and a
 * placement event trigger for other scripts to read; the class adds no logic of its own.
 */
using Frontline.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR.ARFoundation;

/// <summary>
/// Runs at -300 so these AR references exist before default-order scripts read them.
/// </summary>
[DefaultExecutionOrder(-300)]
public class XRIntegrationManager : SingletonMonoBehavior<XRIntegrationManager>, IApplicationExistenceLifeCycle
{
    public Camera EmptyCamera;
    public Camera ARCamera;

    public ARInputManager ARInputManager;
    public ARSessionOrigin ARSessionOrigin;
    public ARPlaneManager ARPlaneManager;
    public ARPointCloudManager ARPointCloudManager;
    public ARRaycastManager ARRaycastManager;

    public ARAnchorManager ARAnchorManager;

    public ARSession ARSession;
    /// <summary>
    /// Typed as EventTrigger, so pointer handlers for this background are configured on that
    /// component.
    /// </summary>
    public EventTrigger ARPlacementBackground;
}
