using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Modules.AnimationBuilder.Toolbox;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): deleting a tool from the animation builder's media library: a tool with
/// an animation is deleted only after the user confirms it.
/// </summary>
public class Part029ToolDeletionTests
{
    [Fact]
    public void AnAnimatedToolIsDeletedOnlyOnceTheUserConfirms()
    {
        Player.Reset();
        var popups = ScriptableObject.CreateInstance<PopupsService>();
        Dictionary<string, ScriptableObject> popupAssets = WireAssets(popups);
        var shown = new List<PopupData>();
        ((ScriptableEvent<PopupData>)popupAssets["showChoiceMessagePopupEvent"]).Event += shown.Add;
        var service = ScriptableObject.CreateInstance<ToolDeletionServiceImplementation>();
        Dictionary<string, ScriptableObject> assets = WireAssets(service);
        SetField(service, "popupsService", popups);
        var deleted = new List<ThreeDMediaData>();
        ((ScriptableEvent<ThreeDMediaData>)assets["onDeleteToolConfirmEvent"]).Event += deleted.Add;

        var wrench = new GameObject("Wrench").AddComponent<InteractableObject>();
        wrench.ObjectData = new InteractableObject.InteractibleObjectData { GameobjectGUID = "g-wrench", Name = "Wrench" };
        InteractableObject.Set(wrench);
        new GameObject("Pivot").AddComponent<MovedByPivot>().transform.SetParent(wrench.transform);
        var media = ScriptableObject.CreateInstance<ThreeDMediaData>();
        media.isUsed = true;
        media.attachedSceneObjectGuid = () => "g-wrench";
        service.Init(pivot => true);

        Raise(assets["onSceneObjectThumbnailDeleteEvent"], media);
        PopupData confirm = Assert.Single(shown);
        Assert.Empty(deleted);
        ((PopupOption)confirm.Options.Single(option => option.Option == "Yes")).OnClick();
        Assert.Same(media, Assert.Single(deleted));
        service.DeInit();
    }
}
