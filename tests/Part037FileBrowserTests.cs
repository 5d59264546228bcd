using System.IO;
using SELVEVIK.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the file browser that reads a file the user picks.
/// </summary>
public class Part037FileBrowserTests
{
    [Fact]
    public void FileBrowserReadsThePickedFileAndHandsNothingWhenThePickIsCancelled()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        string path = Path.Combine(folder, "manual.txt");
        File.WriteAllText(path, "torque 12 Nm");
        var browser = ScriptableObject.CreateInstance<FileBrowser>();

        SFB.StandaloneFileBrowser.OpenPaths = new[] { path };
        byte[] read = null;
        string readPath = null;
        browser.LoadFile((bytes, picked) => { read = bytes; readPath = picked; }, new[] { "txt" });
        Assert.True(Player.RunUntil(() => read != null, 3000));
        Assert.Equal("torque 12 Nm", System.Text.Encoding.UTF8.GetString(read));
        Assert.Equal(path, readPath);
        Assert.Equal("manual.txt", browser.GetFileName());
        Assert.Equal(new[] { "txt" }, SFB.StandaloneFileBrowser.Requests[0].Extensions[0].Extensions);

        SFB.StandaloneFileBrowser.OpenPaths = new string[0];
        bool called = false;
        byte[] cancelled = new byte[1];
        browser.LoadFile(bytes => { called = true; cancelled = bytes; });
        Assert.True(Player.RunUntil(() => called, 3000));
        Assert.Null(cancelled);
        Assert.Null(browser.GetFileName());
    }
}
