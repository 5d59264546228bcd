using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: exploding the selected parts in the twin scene the start builds: the parts list's menu
/// starts it, the explode panel's sliders push the parts out from their common centre level by
/// level, and the host's messages make a room member's parts follow.
/// </summary>
public class Part037ExplodeTests
{
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);


    /// <summary>The twin's model: a pump of two one-unit halves side by side, each a part the parts list holds.</summary>
    private static (InteractableObjectHolder pump, Transform left, Transform right) Model()
    {
        var pump = new GameObject("pump");
        pump.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = "pump";
        Transform Half(string name, float x)
        {
            var half = new GameObject(name);
            half.transform.SetParent(pump.transform);
            half.transform.position = new Vector3(x, 0, 0);
            half.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
            half.AddComponent<MeshRenderer>();
            half.AddComponent<InteractableObject>().ObjectData.GameobjectGUID = name;
            InteractableObjectHolder.CreateHolderFromInteractableObject(half.transform);
            return half.transform;
        }
        Transform left = Half("pump-left", -1), right = Half("pump-right", 1);
        InteractableObjectHolder holder = InteractableObjectHolder.CreateHolderFromInteractableObject(pump.transform);
        Player.Step();
        return (holder, left, right);
    }

    /// <summary>Selects the pump and picks "Explode Selected Parts" in the parts list's menu, as the user.</summary>
    private static void ExplodeFromTheMenu()
    {
        Program.Asset<ScriptableEvent<List<string>>>("requestPartsSelectedEvent").Event.Invoke(new List<string> { "pump" });
        ShowInPartsListManager.Instance.OpenMenu();
        Player.RunFrames(2);
        Find<ContextMenuViewer>().GetComponentsInChildren<ContextMenuItemViewer>().Single(item => item.name == "Explode Selected Parts Option")
            .GetComponentInChildren<FrontlineButton>().Click();
        Player.Step();
    }

    [Fact]
    public void Explode_TheSlidersPushThePartsOutFromTheirCentre_AndTheDepthKeepsDeeperLevelsInPlace()
    {
        LoadTwinScene();
        (_, Transform left, Transform right) = Model();

        ExplodeFromTheMenu();
        var panel = Find<ExplodeSettingsPanelViewer>();
        Assert.True(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);

        // The axes are locked together, so one slider moves the parts along all three.
        Get<Slider>(panel, "xSlider").value = 1;
        Assert.Equal(new Vector3(1, 1, 1), Program.Asset<ScriptableVariable<Vector3>>("explodeMultiplier").Value);
        Assert.Equal(new Vector3(-2, 0, 0), left.position);
        Assert.Equal(new Vector3(2, 0, 0), right.position);
        Assert.True(Program.Asset<ScriptableVariable<bool>>("isPartsMoved").Value);

        // A depth of 0 moves only the pump itself, which stays on the centre.
        Get<Slider>(panel, "maxLevelSlider").value = 0;
        panel.OnEndDragEventTrigger();
        Assert.Equal(0, Program.Asset<ScriptableVariable<int>>("maxExplodeLevel").Value);
        Assert.Equal(new Vector3(-1, 0, 0), left.position);
        Assert.Equal(new Vector3(1, 0, 0), right.position);

        Get<FrontlineButton>(panel, "closeButton").Click();
        Assert.False(Get<GameObject>(panel, "settingsPanelHolder").activeSelf);
    }

    [Fact]
    public void ExplodeSync_TheHostsMessagesMakeARoomMembersPartsFollow_DepthChangesIncluded()
    {
        LoadTwinScene();
        Program.Asset<ScriptableVariable<bool>>("isHostInImmersiveRoom").Value = true;
        var sent = new List<string>();
        Program.Asset<ScriptableEvent<ISyncData>>("syncLocalDataEvent").Event += data => sent.Add(data.ToJson());
        Model();
        ExplodeFromTheMenu();
        var panel = Find<ExplodeSettingsPanelViewer>();
        Get<Slider>(panel, "xSlider").value = 1;
        Get<Slider>(panel, "maxLevelSlider").value = 1;
        panel.OnEndDragEventTrigger();
        Assert.Contains(sent, json => json.Contains("ExplodeStartSyncMessage"));

        // A member of the room: the same twin, nothing exploded, the host's messages arriving in
        // order; it follows them and sends nothing back.
        LoadTwinScene();
        var echoed = new List<ISyncData>();
        Program.Asset<ScriptableEvent<ISyncData>>("syncLocalDataEvent").Event += echoed.Add;
        (_, Transform left, Transform right) = Model();
        foreach (string json in sent)
        {
            json.LoadSyncData();
        }

        Assert.Equal(new Vector3(-2, 0, 0), left.position);
        Assert.Equal(new Vector3(2, 0, 0), right.position);
        Assert.Equal(1, Program.Asset<ScriptableVariable<int>>("maxExplodeLevel").Value);
        Assert.Empty(echoed);
    }
}
