/*
 * Sets per-layer cull distances on the active camera so objects on four layers disappear beyond a
 * set range, in edit mode as well as play mode. LateUpdate picks up the main camera whenever none
 * is held and applies the distances once at that moment. Recording start and end switch culling
 * off and back on.
 */
using System;
using SELVEVIK.RuntimeManagment.Managers;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

[ExecuteAlways]
public class DistanceLayerCullingManager : MonoBehaviour
{
    public static DistanceLayerCullingManager Instance;
    public Camera ActiveCamera;
    public Camera EditorCamera;
    [Range(0.001f, 5)] public float CullingDistanceMultiplier = 1;

    [Tooltip("Max object size to be culled in this layer")]
    public float[] layersMaxSizes = {0.08f, 0.25f, 0.03f, 0.2f};

    [Tooltip("Max object distance for each layer")]
    public float[] layersMaxDistances = {1.5f, 6f, 1.5f, 6f};

    [HideInInspector] public int[] layersIds = new int[3];

    public bool cullingEnabled = true;

    public bool IsHeavyModel = false;




    public void Awake()
    {
        // A second instance destroys only this component, not its GameObject.
        if (Instance != null)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;

            layersIds = new int[4];
            // Layers 12 to 15 pair with layersMaxDistances by index.
            layersIds[0] = 12;
            layersIds[1] = 13;
            layersIds[2] = 14;
            layersIds[3] = 15;

            //Below, for any layer not in use, we set it as the same as the layer infront of it (that is in use).
            layersMaxDistances[2] = layersMaxDistances[0];
            // With the default values the distances stay {1.5, 6, 1.5, 6}.
            layersMaxDistances[3] = layersMaxDistances[1];
        }
    }

    private void StartCulling()
    {
        cullingEnabled = true;
        EditCameraLayerDistances(ActiveCamera);
    }

    private void StopCulling()
    {
        cullingEnabled = false;
        EditCameraLayerDistances(ActiveCamera);
    }

    public void SetCullingState(bool isCulling)
    {
        // Only records the flag; the camera sees it the next time EditCameraLayerDistances runs.
        cullingEnabled = isCulling;
    }

    private void OnEnable()
    {
        RecorderManager.OnCaptureCameraFeedBegins += StopCulling;
        RecorderManager.OnCaptureCameraFeedEnds += StartCulling;
    }

    private void OnDisable()
    {
        RecorderManager.OnCaptureCameraFeedBegins -= StopCulling;
        RecorderManager.OnCaptureCameraFeedEnds -= StartCulling;
    }

    public void LateUpdate()
    {
        if (ActiveCamera == null)
        {
            ActiveCamera = CameraCache.Main;
            if (ActiveCamera != null)
            {
                EditCameraLayerDistances(ActiveCamera);
            }
        }
        else if (ActiveCamera.gameObject.activeInHierarchy == false || ActiveCamera.enabled == false)
        {
            // Dropping an inactive or disabled camera lets a later frame pick up the current main
            // camera.
            ActiveCamera = null;
        }
    }

    private void EditCameraLayerDistances(Camera c)
    {
        if (cullingEnabled == false)
        {
            // All zeros make Unity cull every layer at the camera's far clip plane.
            c.layerCullDistances = new float[32];
            return;
        }

        float[] newDists = new float[32];

        for (int i = 0; i < layersIds.Length; i++)
        {
            // With a multiplier of 2, layer 13 is culled beyond 12 units; unlisted layers keep 0.
            newDists[layersIds[i]] = layersMaxDistances[i] * CullingDistanceMultiplier;
        }

        c.layerCullDistances = newDists;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
