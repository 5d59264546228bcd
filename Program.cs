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
public static partial class Program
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
