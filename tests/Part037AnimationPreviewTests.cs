using System.IO;
using System.Linq;
using Frontline.ScriptableData.Events;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037 G-O: an animation saved in the twin scene's builder goes to the backend with the
/// preview clip the previews creator renders of it (captured from the twin's camera, written by the
/// scene's clip writer, uploaded, the local file removed).
/// </summary>
public class Part037AnimationPreviewTests : System.IDisposable
{
    public void Dispose() => Player.Reset();

    [Fact]
    public void SavingAnAnimation_UploadsItsPreviewClip_AndStoresTheAnimationWithTheClipsLink()
    {
        // A new start of the program: no clip writer of an earlier run listens for frames.
        WebmCreator.OnHaveAllFrames = null;
        LoadTwinScene();
        ApplicationConfig.LoadedProcedure = new Procedure { ProcedureIdentifier = "i-twin", ProjectRef = "p-pumps" };
        using Backend.BackendHost backend = StartBackend();
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.RuntimeWorkspace = new Workspace("acme");
        ApplicationConfig.ActiveDomain = "acme";
        var errors = CollectErrors();
        bool? signedIn = null;
        LoginNetworkManager.Login("ana@acme.test", "ana-pass-1").Then(ok => signedIn = ok).Fail(_ => signedIn = false);
        Assert.True(Player.RunUntil(() => signedIn != null, 1200) && signedIn == true, string.Join("\n", errors));

        Program.Asset<ScriptableEvent>("openAnimationBuilderEvent").Event.Invoke();
        Player.RunFrames(3);
        Get<FrontlineButton>(Object.FindObjectOfType<AnimationBuilderCameraEditorViewer>(true), "editPointOfViewButton").Click();
        Player.RunFrames(3);
        var panel = Object.FindObjectOfType<AnimationBuilderMainPanelViewer>(true);
        Get<FrontlineInputField>(panel, "interactionNameInputField").text = "Open the valve";
        Player.RunFrames(2);
        errors.Clear();
        Get<FrontlineButton>(panel, "saveInteractionButton").Click();

        var builder = Object.FindObjectOfType<CustomInteractionEditor>(true);
        Assert.False(Get<bool>(builder, "canSaveInteraction"));
        // The builder may save again once the backend has answered.
        Assert.True(Player.RunUntil(() => Get<bool>(builder, "canSaveInteraction"), 3000), string.Join("\n", errors));
        Assert.True(Get<InteractionCreatedDialog>(builder, "interactionCreatedDialog").gameObject.activeSelf);
        JObject saved = backend.Store.All("userInteractions").Single();
        Assert.Equal("Open the valve", (string)saved["ActionName"]);
        JObject clip = backend.Store.All("files").Single(file => (string)file["_id"] != "file-twin");
        Assert.Equal("Open the valve.webm", (string)clip["FileName"]);
        Assert.Equal((string)clip["_id"], ((string)saved["InteractionPreviewLink"]).Split('/')[^2]);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Open the valve.webm")));
        Assert.DoesNotContain(errors, error => error.Contains("Exception"));
    }
}
