// Stand-in for Standalone File Browser (SFB): the native open and save dialogs. No dialog is shown: a
// dialog answers with the paths a test (or the settings SFB_OPEN_PATHS, paths split by the system's
// path separator, and SFB_SAVE_PATH) gave, else as a cancelled dialog does (no paths, an empty path).
// The async forms call back at once. Each dialog asked for is kept in Requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    /// <summary>One dialog as it was asked for.</summary>
    public class FileDialogRequest
    {
        public bool IsSave;
        public string Title;
        public string Directory;
        public string DefaultName;
        public ExtensionFilter[] Extensions;
        public bool Multiselect;
    }

    public static class StandaloneFileBrowser
    {
        private static readonly List<FileDialogRequest> s_Requests = new List<FileDialogRequest>();

        static StandaloneFileBrowser()
        {
            Player.Resetting += () =>
            {
                s_Requests.Clear();
                OpenPaths = null;
                SavePath = null;
            };
        }

        /// <summary>What an open dialog answers (null: the SFB_OPEN_PATHS setting, else a cancel).</summary>
        public static string[] OpenPaths { get; set; }

        /// <summary>What a save dialog answers (null: the SFB_SAVE_PATH setting, else a cancel).</summary>
        public static string SavePath { get; set; }

        public static IReadOnlyList<FileDialogRequest> Requests => s_Requests;

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
            OpenFilePanel(title, directory, Filters(extension), multiselect);

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            s_Requests.Add(new FileDialogRequest { Title = title, Directory = directory, Extensions = extensions, Multiselect = multiselect });
            string[] paths = OpenPaths
                ?? Environment.GetEnvironmentVariable("SFB_OPEN_PATHS")?.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
                ?? new string[0];
            return multiselect ? paths : paths.Take(1).ToArray();
        }

        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect, Action<string[]> cb) =>
            cb(OpenFilePanel(title, directory, extensions, multiselect));

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) =>
            SaveFilePanel(title, directory, defaultName, Filters(extension));

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            s_Requests.Add(new FileDialogRequest { IsSave = true, Title = title, Directory = directory, DefaultName = defaultName, Extensions = extensions });
            return SavePath ?? Environment.GetEnvironmentVariable("SFB_SAVE_PATH") ?? "";
        }

        public static void SaveFilePanelAsync(string title, string directory, string defaultName, string extension, Action<string> cb) =>
            cb(SaveFilePanel(title, directory, defaultName, extension));

        public static void SaveFilePanelAsync(string title, string directory, string defaultName, ExtensionFilter[] extensions, Action<string> cb) =>
            cb(SaveFilePanel(title, directory, defaultName, extensions));

        private static ExtensionFilter[] Filters(string extension) =>
            string.IsNullOrEmpty(extension) ? null : new[] { new ExtensionFilter("", extension) };
    }
}
