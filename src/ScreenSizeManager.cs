/*
 * Polls the screen every frame and raises events when the orientation or the pixel size changes.
 * It also reports whether the app is in portrait. Context-menu commands can force a fake
 * orientation, which IsPortrait uses until it is cleared.
 */
using System;
using SELVEVIK.Tools;
using UnityEngine;

public class ScreenSizeManager : SingletonMonoBehavior<ScreenSizeManager>, IApplicationExistenceLifeCycle
{
#nullable enable
    public static Action? RefreshCameraRenderingPath;

    public event Action? onOrientationChanged;

    public event Action? onScreenSizeChanged;

    private Coroutine? testScreenOrientationCoroutine;

    /// <summary>
    /// Both cached values start null, so the first Update raises both events once.
    /// </summary>
    private ScreenOrientation? orientation;

    private Vector2Int? screenSize;

    private ScreenOrientation? dbgFakeOrientation;

    private void Update()
    {
        if (!orientation.HasValue || orientation.Value != Screen.orientation)
        {
            orientation = Screen.orientation;
            onOrientationChanged?.Invoke();
            // This static callback is raised only for real orientation changes, never by the debug
            // commands below.
            RefreshCameraRenderingPath?.Invoke();

            Debug.Log($"Orientation Change: portrait:{IsPortrait()}");
        }

        var newScreenSize = new Vector2Int(Screen.width, Screen.height);

        if (!screenSize.HasValue || screenSize.Value != newScreenSize)
        {
            screenSize = newScreenSize;
            onScreenSizeChanged?.Invoke();
        }
    }

    public bool IsPortrait()
    {
        // A forced debug orientation takes precedence over the real one, while Update keeps
        // tracking only Screen.orientation.
        var orentation = dbgFakeOrientation ?? Screen.orientation;

        return orentation == ScreenOrientation.Portrait || orentation == ScreenOrientation.PortraitUpsideDown;
    }

    public bool IsLandscape()
    {
        // True for every orientation that is not one of the two portrait values, AutoRotation
        // included.
        return !IsPortrait();
    }

    // DEBUG

    [ContextMenu("Dbg portrait")]
    public void DbgPortrait()
    {
        dbgFakeOrientation = ScreenOrientation.Portrait;
        onOrientationChanged?.Invoke();
    }

    [ContextMenu("Dbg landscape")]
    public void DbgLandscape()
    {
        dbgFakeOrientation = ScreenOrientation.LandscapeLeft;
        onOrientationChanged?.Invoke();
    }

    [ContextMenu("Dbg off")]
    public void DbgOff()
    {
        dbgFakeOrientation = null;
        onOrientationChanged?.Invoke();
    }
}
