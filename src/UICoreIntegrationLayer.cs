/*
 * Fills static hooks on UI-side managers with app-side implementations, so those managers reach
 * configuration, networking, the camera and XR only through delegates. The negative execution
 * order runs this Awake before default-order scripts, so the hooks are set before their users
 * start.
 */
using BestHTTP;
using SELVEVIK.ContextMenu;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.NetworkManager;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;

[DefaultExecutionOrder(-1000)]
public class UICoreIntegrationLayer : MonoBehaviour
{
    void Awake()
    {
        InitUIThemeLoader();
        InitFrontlineContextMenuManager();
        InitViewersManager();
        InitScreenSizeManager();
        InitFrontlineCustomImage();
        InitGenericNetwork();
    }

    void InitGenericNetwork()
    {
        // Each lambda reads ApplicationConfig or Functions.instance at call time, so later
        // workspace or project switches are seen. With no active project the identifier is null.
        GenericNetwork.RunCoroutine = (enumerator) => Functions.instance.StartCoroutine(enumerator);
        GenericNetwork.GetServerEndPoint = () => ApplicationConfig.ServerEndPoint;
        GenericNetwork.GetApplicationToken = () => ApplicationConfig.ApplicationToken;
        GenericNetwork.GetDeviceID = () => ApplicationConfig.DeviceID;
        GenericNetwork.GetActiveWorkspace = () => ApplicationConfig.ActiveWorkspace;
        GenericNetwork.GetActiveProjectIdentifier = () => ApplicationConfig.ActiveProject?.ProjectIdentifier;
    }

    static void InitFrontlineCustomImage()
    {
        FrontlineCustomImage.AddUIElementToIgnore = (gameObject) => SELVEVIK.RuntimeManagment.camera.AddUIElementToIgnore(gameObject, false);
    }

    static void InitScreenSizeManager()
    {
        // Without an XR manager instance the refresh does nothing.
        ScreenSizeManager.RefreshCameraRenderingPath = () =>
        {
            if (RuntimeXrManager.Instance)
            {
                RuntimeXrManager.Instance.RefreshCameraRenderingPath();
            }
        };
    }

    static void InitViewersManager()
    {
        // Assigned as a method group rather than a result, so the mobile check runs on each use.
        ViewersManager.IsSmallMobile = ApplicationConfig.IsSmallMobile;
    }

    static void InitFrontlineContextMenuManager()
    {
        FrontlineContextMenuManager.IsSmallMobile = ApplicationConfig.IsSmallMobile;
    }

    static void InitUIThemeLoader()
    {
        UIThemeLoader.LoadFileFromServerHttpRequest = (url, callback) => NetworkManager.GetFileFromServer(url, callback, (OnProgressDelegate)null, true);
        UIThemeLoader.CreateSprite = (data, size) => NetworkManager.CreateSprite(data, size);
    }
}
