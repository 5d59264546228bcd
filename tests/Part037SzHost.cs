using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene does for the part 037 S-Z tests: a script on a new object, the test's settings
/// first, then its empty asset fields given the program's shared assets of their names and its empty
/// UI elements blank children (the start's builders' own completion), then woken.
/// </summary>
internal static class Part037SzHost
{
    private const BindingFlags Builder = BindingFlags.Static | BindingFlags.NonPublic;

    public static T SceneObject<T>(string name, Action<T> configure = null, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        configure?.Invoke(component);
        Complete(component);
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>Gives the empty serialized references of a script or asset their assets, and a script's its blank UI elements.</summary>
    public static void Complete(object target)
    {
        typeof(Program).GetMethod("Assets", Builder).Invoke(null, new object[] { target });
        if (target is Component component)
        {
            typeof(Program).GetMethod("Blank", Builder).Invoke(null, new object[] { component, 0 });
        }
    }

    /// <summary>
    /// The managers every scene after the login holds that the UI needs: Functions and the theme
    /// manager with the built-in themes, as the start's builders make them.
    /// </summary>
    public static void AppManagers()
    {
        new GameObject("Functions").AddComponent<SELVEVIK.Tools.Functions>();
        var themes = new GameObject("UI Theme Manager");
        themes.SetActive(false);
        TestHost.SetField(themes.AddComponent<UIThemeManager>(), "themes", new System.Collections.Generic.List<Theme> { Asset<Theme>(UIThemeManager.LightThemeName), Asset<Theme>(UIThemeManager.DarkThemeName) });
        themes.SetActive(true);
    }

    /// <summary>A toggle button child, as the scene's toggles are set up before they wake.</summary>
    public static FrontlineButton Toggle(string name, Transform parent)
    {
        GameObject child = TestHost.Child(name, parent, false);
        var button = child.AddComponent<FrontlineButton>();
        button.isToggle = true;
        child.SetActive(true);
        return button;
    }

    /// <summary>A free port of this machine for a server stand-in.</summary>
    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The program's shared asset of that name (the one every scene's reference names).</summary>
    public static T Asset<T>(string name) where T : ScriptableObject => Program.Asset<T>(name);
}
