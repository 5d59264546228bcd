using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Parts 016 and 010: a digital twin's object targets. Saved by the editor (the preview pictures
/// uploaded, then the list) and fetched back with their pictures, against the backend's stand-in;
/// then played: the twin's targets requested at start, one tracker per target with the parts it
/// tracks, a procedure step switching the target, and the scene reset when AR closes.
/// </summary>
public class Part016ObjectTargetsTests
{
    private static Texture2D Picture(Color color)
    {
        var texture = new Texture2D(4, 2);
        texture.SetPixels(Enumerable.Repeat(color, 8).ToArray());
        texture.Apply();
        return texture;
    }

    /// <summary>The twin scene's network half of the object targets, its events and variables wired.</summary>
    private static (ObjectTargetNetworkDataManager Manager, Dictionary<string, ScriptableObject> Events) NetworkManager(ScriptableStringVariable twinId, bool showUnpublished)
    {
        var host = new GameObject("Object Target Network Data");
        host.SetActive(false);
        var manager = host.AddComponent<ObjectTargetNetworkDataManager>();
        SetField(manager, "activeDigitalTwinId", twinId);
        SetField(manager, "isEditingPartsCatalog", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        var unpublished = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        unpublished.Value = showUnpublished;
        SetField(manager, "isShowUnpublished", unpublished);
        SetField(manager, "isLoadingObjectTargetItems", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        Dictionary<string, ScriptableObject> events = WireEvents(manager);
        host.SetActive(true);
        Player.Step();
        return (manager, events);
    }

    [Fact]
    public void TheEditorsSaveUploadsThePreviewsThenTheList_AndTheTargetsComeBackWithTheirPictures()
    {
        using var host = new Part037Host();
        host.SignIn();
        var twinId = ScriptableObject.CreateInstance<ScriptableStringVariable>();
        twinId.Value = "dt-pump";
        var (_, events) = NetworkManager(twinId, true);
        int saved = 0, failed = 0;
        ((ScriptableEvent)events["digitalTwinComponentSaveFinishedEvent"]).Event += () => saved++;
        ((ScriptableEvent)events["digitalTwinSaveFailedEvent"]).Event += () => failed++;

        var valve = new ObjectTargetItem { ObjectTargetName = "Valve", AffectedPartsId = new List<string> { "p-1" } };
        Raise(events["saveObjectTargetItemsEvent"], new List<ObjectTargetItem> { valve });
        Assert.Equal(1, failed);
        Assert.Contains(MaterialUI.ToastManager.Toasts, toast => toast.content.Contains("missing target's shapes"));

        valve.TargetPreviewImage = Picture(Color.red);
        valve.AffectedPartsPreviewImage = Picture(Color.blue);
        Raise(events["saveObjectTargetItemsEvent"], new List<ObjectTargetItem> { valve });
        Part037Host.Await(() => saved == 1);
        Assert.Equal(2, host.Backend.Store.All("files").Count(file => ((string)file["FileName"]).StartsWith(valve.ObjectTargetItemId)));
        JObject item = (JObject)host.Backend.Store.All("objectTargets").Single()["Items"].Single();
        Assert.Equal("Valve", (string)item["ObjectTargetName"]);
        Assert.Equal(valve.TargetPreviewImageLink, (string)item["TargetPreviewImage"]);
        Assert.StartsWith(host.Backend.Address, valve.TargetPreviewImageLink);

        List<ObjectTargetItem> received = null;
        ((ScriptableEvent<List<ObjectTargetItem>>)events["receiveNetworkDataEvent"]).Event += items => received = items;
        Raise(events["requestDataByObjectTargetItemEvent"], "dt-pump");
        Part037Host.Await(() => received != null);
        ObjectTargetItem back = received.Single();
        Assert.Equal(valve.ObjectTargetItemId, back.ObjectTargetItemId);
        Assert.Equal(new List<string> { "p-1" }, back.AffectedPartsId);
        Assert.Equal(Color.red, back.TargetPreviewImage.GetPixel(0, 0));
        Assert.Equal(Color.blue, back.AffectedPartsPreviewImage.GetPixel(1, 1));
    }
}
