using System;
using System.Collections.Generic;
using System.Reflection;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

/// <summary>
/// The program's start: sets the engine stand-in going, creates the first scene's objects from the
/// project's own classes and runs the player loop until the program quits, or until the frame bound
/// given with <c>--frames N</c> is reached.
/// </summary>
public static class Program
{
    public const string LoginSceneName = "Login";

    public static int Main(string[] args)
    {
        int frames = -1;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--frames")
            {
                frames = int.Parse(args[i + 1]);
            }
        }

        // The internet check pings a public address; here it pings this machine.
        if (Environment.GetEnvironmentVariable("FRONTLINE_PING_HOST") == null)
        {
            Environment.SetEnvironmentVariable("FRONTLINE_PING_HOST", "127.0.0.1");
        }

        Player.Reset();
        Player.RegisterScene(LoginSceneName, BuildLoginScene);
        SceneManager.LoadScene(LoginSceneName);
        int ran = Player.Run(frames);
        Debug.Log($"The player ran {ran} frames.");
        return 0;
    }

    /// <summary>
    /// What the login scene holds: its camera, event system and managers (the theme manager with
    /// the light theme); the login UI's canvas with the loading indicator (its controller, the
    /// viewer of the login states and the shared loading toast), wired as the scene wires them.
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

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>Sets a serialized field as the scene file would.</summary>
    private static void Wire(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
