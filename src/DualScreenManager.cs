/*
 * Switches Unity cameras and canvases between a split-screen layout and a single-screen layout. It
 * also hides the main UI while a 3D view fills a single screen. The mode and 3D-open flags are
 * static, and every enabled manager registers in a static list. This lets SetDualScreenState and
 * On3DSceneState apply a change to all of them. Dual mode activates cameras and swaps canvases to
 * their dual render mode. Single mode restores the original render modes and full-screen rects.
 * While in dual mode, Update re-applies camera rects when the orientation changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Managers.Panelmanager;

/// <summary>
/// Each rect defaults to the full viewport (0,0,1,1). With ChangeActiveState set, the camera object
/// is switched on in dual mode and off in single mode.
/// </summary>
[System.Serializable]
public class CameraHolder
{
    public string Name;
    public Camera Camera;
    public bool ChangeActiveState;
    public Rect SplitScreenLandscapeMode = new Rect(0,0,1,1);
    public Rect SplitScreenPortraitMode = new Rect(0,0,1,1);
    public Rect SingleScreenMode = new Rect(0,0,1,1);
    public List<CanvasDataHolder> RelatedCanveses = new List<CanvasDataHolder>();
}

[System.Serializable]
public class CanvasDataHolder
{
    public string Name;
    public Canvas CanvasRef;
    /// <summary>
    /// Restored by SetSingleScreenMode, while DualScreenRenderMode is applied by SetDualScreenMode.
    /// </summary>
    public RenderMode OrigRenderMode;
    public bool DoChangeRenderMode;
    public RenderMode DualScreenRenderMode;
}

public class DualScreenManager : MonoBehaviour
{
    public UnityEvent OnDualScreen, OnSingleScreen;

    public List<CameraHolder> CameraHolderRefs;

    public Canvas[] HideCanvasesOn3dSingleActive;
    public Panel MainUiPanelRef;
    public bool OnSigleChangeToOver;
    public ScreenOrientation CurrentOrientation;
    public bool IsMainApp;
    public bool IsDualScreenModeActive;
    public bool Is3DManager;

    #region Remote Support

    [SerializeField] private ScriptableVariable<bool> isRemoteSupportMinimized;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportFullscreen;

    #endregion

    /// <summary>
    /// A true state hides the main panel and listed canvases and a false state shows them. Non-main
    /// apps stop after that. In the main app during a meeting, true minimizes remote support and
    /// false makes it fullscreen.
    /// </summary>
    public void On3dSingleState(bool state)
    {
        MainUiPanelRef?.SetState(!state);
        foreach (var c in HideCanvasesOn3dSingleActive) c.enabled = !state;
        if (!IsMainApp) return;
        if (state) {
            if (Singleton<RemoteConnectionManager>.HasInstance &&
                Singleton<RemoteConnectionManager>.Instance.IsInMeeting) isRemoteSupportMinimized.Value = true;
        } else {
            if (Singleton<RemoteConnectionManager>.HasInstance && Singleton<RemoteConnectionManager>.Instance.IsInMeeting)
                isRemoteSupportFullscreen.Value = true;
        }
    }

    /// <summary>
    /// Sets the shared flag, then has every registered manager re-apply its 3D settings.
    /// </summary>
    public void On3DSceneState(bool state)
    {
        Is3DOpen = state;
        foreach (var dsm in AllDualScreenManagers) dsm.set3DSettings();
    }

    public void set3DSettings()
    {
        // Applying 3D settings always drops this manager to single-screen mode afterwards.
        Update3DUi();
        SetSingleScreenMode();
    }

    private void Update3DUi()
    {
        // The 3D view counts as filling a single screen only when it is open and dual mode is off.
        if (Is3DOpen && !IsDualScreenmode) {
            On3dSingleState(true);
        } else {
            On3dSingleState(false);
        }
    }

    private void Start()
    {
        // Covers a manager that starts after the 3D scene was already opened.
        if (Is3DOpen) set3DSettings();
    }

    public void OnEnable()
    {
        // Registration on enable and removal on disable keep the broadcast list to active
        // managers.
        AllDualScreenManagers.Add(this);
    }

    public void OnDisable()
    {
        AllDualScreenManagers.Remove(this);
    }

    public void SetDualScreenMode()
    {
        IsDualScreenmode = true;
        IsDualScreenModeActive = true;
        foreach (var cameraHolder in CameraHolderRefs)
        {
            if (cameraHolder.ChangeActiveState) cameraHolder.Camera.gameObject.SetActive(true);
            foreach (var canvasDataHolder in cameraHolder.RelatedCanveses)
            {
                canvasDataHolder.CanvasRef.renderMode = canvasDataHolder.DualScreenRenderMode;
                // Overlay canvases take no camera, so worldCamera is set only for the other render
                // modes.
                if (canvasDataHolder.CanvasRef.renderMode != RenderMode.ScreenSpaceOverlay)
                    canvasDataHolder.CanvasRef.worldCamera = cameraHolder.Camera;
            }
        }
        // Runs after the dual flag is set, so the main UI is shown again.
        if (Is3DOpen) Update3DUi();
        OnDualScreen.Invoke();
        // Null or destroyed entries are skipped.
        foreach (var go in SplitScreenGOList) if (go) go.SetActive(true);
    }

    public void OnOrintationChange()
    {
        // Because this is true, every camera gets its landscape rect in dual mode whatever the
        // orientation.
        var ignoreDualState = true;
        if (IsDualScreenmode)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.LandscapeRight || ignoreDualState)
                foreach (var cameraHolder in CameraHolderRefs)
                    cameraHolder.Camera.rect = cameraHolder.SplitScreenLandscapeMode;
            else
                foreach (var cameraHolder in CameraHolderRefs)
                    cameraHolder.Camera.rect = cameraHolder.SplitScreenPortraitMode;
        }
        else
        {
            // Outside dual mode each camera is reset to the full viewport.
            foreach (var cameraHolder in CameraHolderRefs) cameraHolder.Camera.rect = new Rect(0, 0, 1f, 1f);
        }
    }

    public void SetSingleScreenMode()
    {
        IsDualScreenmode = false;
        IsDualScreenModeActive = false;
        if (Is3DOpen) Update3DUi();
        OnSingleScreen.Invoke();
        foreach (var go in SplitScreenGOList) {
            // Each object and each camera has its own try/catch, so one failing entry logs a
            // warning and the rest are still processed.
            try {
                go.SetActive(false);
            } catch (Exception e) {
                Debug.LogWarning(e);
            }
        }
        foreach (var cameraHolder in CameraHolderRefs)
        {
            try
            {
                cameraHolder.Camera.rect = new Rect(0, 0, 1f, 1f);
                if (cameraHolder.ChangeActiveState) cameraHolder.Camera.gameObject.SetActive(false);
                foreach (var canvasDataHolder in cameraHolder.RelatedCanveses)
                {
                    canvasDataHolder.CanvasRef.renderMode = canvasDataHolder.OrigRenderMode;
                    if (canvasDataHolder.CanvasRef.renderMode != RenderMode.ScreenSpaceOverlay)
                        canvasDataHolder.CanvasRef.worldCamera = cameraHolder.Camera;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }
    }

    private void Update()
    {
        // Orientation is tracked only in dual mode. CurrentOrientation is stored before the rects
        // are re-applied, so one change triggers one update.
        if (IsDualScreenmode && Screen.orientation != CurrentOrientation)
        {
            CurrentOrientation = Screen.orientation;
            OnOrintationChange();
        }
    }

    /// <summary>
    /// Also callable from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Toggle SplitScreen")]
    public void ToggleDualScreen()
    {
        SetDualScreenState(!IsDualScreenmode);
    }

    public void SetDualScreenState(bool isDual)
    {
        // Applies the mode to each registered manager, then re-applies its camera rects for the
        // new mode.
        foreach (var dsm in AllDualScreenManagers) {
            if (isDual)
                dsm.SetDualScreenMode();
            else dsm.SetSingleScreenMode();
            dsm.OnOrintationChange();
        }
    }

    private void CheckStatus()
    {
        // Example: at width 2000 with IsPortrait true, it switches to landscape and dual mode, and
        // further calls at that width do nothing. At width 1500 or less it switches back to
        // portrait and single mode once.
        if (Screen.width > 1500)
        {
            if (IsPortrait)
            {
                IsPortrait = false;
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                SetDualScreenMode();
            }
        }
        else if (!IsPortrait)
        {
            IsPortrait = true;
            Screen.orientation = ScreenOrientation.Portrait;
            SetSingleScreenMode();
        }
    }

    public bool IsPortrait = true;

    public GameObject[] SplitScreenGOList = new GameObject[0];

    /// <summary>
    /// Shared by all instances and filled through OnEnable and OnDisable.
    /// </summary>
    public static List<DualScreenManager> AllDualScreenManagers = new List<DualScreenManager>();

    #region Static DualScreen States 

    /// <summary>
    /// Static, so a switch made by one manager changes the state every other manager reads.
    /// </summary>
    public static bool IsDualScreenmode = false;
    public static bool Is3DOpen = false;

    #endregion
}
