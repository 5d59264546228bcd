/*
 * Puts three Plugins folders under Application.dataPath at the front of the process PATH, each
 * followed by a semicolon. This happens only if that whole combined prefix is not already in PATH.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.Dispatcher;
using Cysharp.Threading.Tasks;

public static class CadExchangerSystemEnvironmentUpdater
{
    public static void UpdateSystemEnvironment()
    {
        var binPath = "";

        // Add all paths to Plugins folder
        var pathsToAdd = new List<string>
            {
                "/Plugins",
                "/Plugins/CAD Exchanger Dlls",
                "/Plugins/x86_64"
            };

        foreach (var path in pathsToAdd)
        {
            binPath += Application.dataPath + path + ";";
        }

        var currentPath = Environment.ExpandEnvironmentVariables("%PATH%");
        // The check looks for the full prefix string, so PATH is changed only if that exact
        // combined string is absent.
        if (!currentPath.Contains(binPath))
        {
            var path = binPath + currentPath;

            // This two-argument overload changes only the current process's environment.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
