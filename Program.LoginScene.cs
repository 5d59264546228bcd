using System.Collections.Generic;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>The start's builder of the login scene (build index 0).</summary>
public static partial class Program
{
    /// <summary>
    /// What the login scene holds: its camera, event system and managers (the theme manager with
    /// the light theme); the login UI's canvas with the loading indicator (its controller, the viewer of the login states and the shared
    /// loading toast), wired as the scene wires them.
    /// </summary>
    public static void BuildLoginScene()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));

        GameObject themeObject = new GameObject("UI Theme Manager");
        themeObject.SetActive(false);
        Wire(themeObject.AddComponent<UIThemeManager>(), "themes", new List<Theme> { Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName) });
        themeObject.SetActive(true);

        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();

        GameObject toastObject = Child("Loading Toast", canvas.transform, false);
        var toast = toastObject.AddComponent<LoadingToastPopupViewer>();
        Wire(toast, "message", Child("Message", toastObject.transform).AddComponent<FrontlineText>());
        Wire(toast, "cancelButton", Child("Cancel", toastObject.transform).AddComponent<FrontlineButton>());
        Wire(toast, "clickBlocker", Child("Click Blocker", toastObject.transform));

        var stateViewer = Child("Login Loading", canvas.transform).AddComponent<LoginSceneLoadingViewer>();

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        Wire(viewers, "prefabs", new List<Viewer>());
        Wire(viewers, "sceneViewers", new List<Viewer> { stateViewer, toast });
        viewersObject.SetActive(true);

        var loginUI = Child("Login UI", canvas.transform).AddComponent<CanvasGroup>();
        GameObject controllerObject = new GameObject("Login Loading Controller");
        controllerObject.SetActive(false);
        Wire(controllerObject.AddComponent<LoginSceneLoadingController>(), "mainUICanvasGroup", loginUI);
        controllerObject.SetActive(true);
    }
}
