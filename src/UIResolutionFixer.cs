/*
 * Keeps constant-pixel-size canvases scaled to the current screen width, measured against a
 * 1920-pixel base. Canvases are rescaled on Awake, on every active-scene change, and in Update
 * whenever the stored width or height differs from the screen's; the stored size is refreshed
 * first. Each full rescale also tells screenData to refresh. RescaleCanvasesForSingleObject
 * applies the same factor only to the scalers that the extension lookup returns for one given
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SELVEVIK.ExtensionFuncs;

public class UIResolutionFixer : SingletonMonoBehavior<UIResolutionFixer>, IApplicationExistenceLifeCycle, ISingletonLifeCycle
{
    private Resolution initialScreenResolution;
    
    private static readonly float baseScaleFactor = 1920f;

    [SerializeField] private ScreenData screenData;

    protected override void OnAwake()
    {
        RescaleCanvases();
        SceneManager.activeSceneChanged += OnSceneChanged;
        // Width and height are overwritten with Screen.width and Screen.height, because those are
        // the values Update compares against.
        initialScreenResolution = Screen.currentResolution;
        initialScreenResolution.width = Screen.width;
        initialScreenResolution.height = Screen.height;
    }

    private void Update()
    {
        if (initialScreenResolution.height != Screen.height ||
            initialScreenResolution.width != Screen.width)
        {
            initialScreenResolution.width = Screen.width;
            initialScreenResolution.height = Screen.height;
            RescaleCanvases();
        }
    }

    private void RescaleCanvases()
    {
        var canvasScalers = FindObjectsOfType<CanvasScaler>();
        RescaleCanvasScalers(canvasScalers);
        
        // update screen data container to get new size
        screenData.UpdateScreenData();
    }

    private void RescaleCanvasScalers(IEnumerable<CanvasScaler> canvasScalers)
    {
        // Example: a 1280-pixel-wide screen gives 1280 / 1920 ≈ 0.667, and 3840 gives 2. Scalers
        // in any other scale mode are left untouched.
        var scaleFactor = Screen.width / baseScaleFactor;
        Debug.Log("Rescaling canvases by " + scaleFactor);
        foreach (var canvasScaler in canvasScalers)
        {
            if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize)
            {
                canvasScaler.scaleFactor = scaleFactor;
            }
        }
    }

    private void OnSceneChanged(Scene arg0, Scene scene)
    {
        RescaleCanvases();
    }

    protected override void ClearOnDestroy()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
        StopAllCoroutines();
    }
    
    public void RescaleCanvasesForSingleObject(GameObject objectToScale)
    {
        RescaleCanvasScalers(objectToScale.FindObjectsOfType<CanvasScaler>());
    }

}
