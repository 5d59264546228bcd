using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's scene tools: the step panel's picture taker (the gallery through the file picker's
/// stand-in; a shot through the camera is tested with the picture notes, 029); a step's moved part
/// with its pivot and indication arrow in the twin; the render queue manager of a scene's art.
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

    /// <summary>
    /// A procedure step's interaction in the twin, the procedure showing indication arrows: an arrow
    /// points at the part the step moves, and goes when the step does.
    /// </summary>
    [Fact]
    public void AStepsInteractionPointsAnArrowAtItsPart_AndTheArrowGoesWithTheStep()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        TestHost.NewThemeManager();
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
        Player.RunFrames(2);
        // The twin's part, its id set before it wakes, as the model's loading does.
        var part = new GameObject("SEAL_01");
        part.SetActive(false);
        var seal = part.AddComponent<SELVEVIK.Tools.InteractableObject>();
        seal.ObjectData.GameobjectGUID = "g-arrowed-seal";
        part.SetActive(true);
        Player.Step();
        var move = new InteractionMoveData { target = new SELVEVIK.Tools.SerializedGameobject(seal.gameObject) }.GetInteraction();

        move.SetMrObjectsState(true, true);
        Player.RunFrames(2);
        var pointers = PointerToObjectManager.Instance;
        Assert.Same(seal.transform, Assert.Single(pointers.ActivePointers).LookAtObject);
        Assert.Same(pointers.PointersHolder, pointers.ActivePointers[0].transform.parent);

        move.SetMrObjectsState(false, true);
        Player.Step();
        Assert.Empty(pointers.ActivePointers);
        Assert.Equal(0, pointers.PointersHolder.childCount);
    }

    /// <summary>
    /// The render queue manager, as a scene holds it over a see-through cover: on start every
    /// renderer under its objects draws in its queue, in a copy of its material (the shared one
    /// stays as it was).
    /// </summary>
    [Fact]
    public void TheRenderQueueManagerPutsTheRenderersUnderItsObjectsInItsQueue()
    {
        Player.Reset();
        var glass = new Material(Shader.Find("Standard")) { name = "Glass" };
        var cover = new GameObject("Cover");
        var pane = new GameObject("Pane");
        pane.transform.SetParent(cover.transform, false);
        pane.AddComponent<MeshRenderer>().sharedMaterial = glass;
        Part037Host.Add<RenderQueueManager>("Render Queue",
            ("renderQueueItems", new List<RenderQueueManager.RenderQueueItem> { new RenderQueueManager.RenderQueueItem { renderQueue = 3100, objects = new List<GameObject> { cover, null } } }));
        Player.Step();

        Assert.Equal(3100, pane.GetComponent<MeshRenderer>().sharedMaterial.renderQueue);
        Assert.NotEqual(3100, glass.renderQueue);
    }
}
