using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's scene tools: the step panel's picture taker (the gallery through the file picker's
/// stand-in; a shot through the camera is tested with the picture notes, 029).
/// </summary>
public class Part037SceneToolsTests
{
    private static string Picture(string folder, string name, int width, int height)
    {
        var texture = new Texture2D(width, height);
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return path;
    }

    [Fact]
    public void TheStepsPictureTakerLoadsAPictureFromTheGallery_ACancelledShotGivesNone()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        Program.RegisterScenes();
        using var backend = StartBackend();
        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = backend.Address;
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var taker = Object.FindObjectOfType<ProcedureNodeViewer>().GetComponentInChildren<PictureTaker>(true);
        taker.gameObject.SetActive(true);
        Player.Step();
        var pictures = new List<Sprite>();
        taker.onImageLoaded.AddListener(pictures.Add);
        GameObject preview = Get<GameObject>(taker, "previewContainer");
        Assert.False(preview.activeSelf);

        SFB.StandaloneFileBrowser.OpenPaths = new[] { Picture(folder, "gauge.png", 40, 20) };
        taker.openGalleryButton.Click();
        Player.RunFrames(2);
        Assert.Equal(40, pictures[0].texture.width);
        Assert.True(preview.activeSelf);
        Assert.Equal("gauge.png", Get<FrontlineText>(taker, "pictureFileName").text);

        // A cancelled shot (the camera answers with no path) gives no picture.
        NativeCamera.PicturePath = "";
        taker.TakeImageFromCam();
        Player.RunFrames(2);
        NativeCamera.PicturePath = null;
        Assert.Single(pictures);
    }
}
