using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Runtime.SearchSettings;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 001: the parts search's settings panel (separator, multi-word and filter toggles) over the
/// search settings asset, and the part material service the filtering and the model editors
/// call (grey out, reverse, highlight, the material editor's record of each part's materials).
/// </summary>
public class Part001SearchSettingsTests
{
    private sealed class MaterialsByMaterial : ScriptableVariable<Dictionary<Material, LocalMaterialData>>
    {
    }

    [Fact]
    public void TheUserEditsTheSearchSettings_EachChangeIsNotified_AndSelectingAProcedureClosesThePanel()
    {
        Player.Reset();
        TestHost.NewThemeManager();
        // The settings asset as the project holds it: comma-separated words, filtering off.
        var settings = ScriptableObject.CreateInstance<ScriptableSearchSettingsDataVariable>();
        settings.Value = new SearchSettingsData { Separator = ',', IsContextualFilteringEnabled = false };
        var isOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var scene = new GameObject("Search Settings", typeof(RectTransform));
        scene.SetActive(false);
        var panel = scene.AddComponent<SearchSettingsPanelViewer>();
        foreach (string name in new[] { "closeButtonSmall", "closeButton", "isSearchMultipleWords", "isContextualFilteringEnabled" })
        {
            SetField(panel, name, Child(name, scene.transform).AddComponent<FrontlineButton>());
        }
        Get<FrontlineButton>(panel, "isSearchMultipleWords").isToggle = true;
        Get<FrontlineButton>(panel, "isContextualFilteringEnabled").isToggle = true;
        var separator = Child("separatorInputField", scene.transform).AddComponent<FrontlineInputField>();
        separator.textComponent = Child("Text", separator.transform).AddComponent<TMPro.TextMeshProUGUI>();
        SetField(panel, "separatorInputField", separator);
        SetField(panel, "currentSearchSettingsData", settings);
        SetField(panel, "isSearchSettingPanelOpen", isOpen);
        Dictionary<string, ScriptableObject> events = WireEvents(panel);
        isOpen.Value = true;
        scene.SetActive(true);
        Player.RunFrames(2);

        Assert.False(isOpen.Value);
        Assert.Equal(",", separator.text);
        var notified = new List<string>();
        settings.OnValueChanged += data => notified.Add($"{data.Separator}{data.IsSearchMultipleWords}{data.IsContextualFilteringEnabled}");

        Get<FrontlineButton>(panel, "isSearchMultipleWords").Click();
        // A pasted pattern keeps its first character.
        separator.ActivateInputField();
        separator.TypeKeys(";x");
        Player.RunFrames(2);
        Assert.Equal(";", separator.text);
        separator.text = "";
        separator.DeactivateInputField();
        Player.RunFrames(2);
        Assert.Equal(";", separator.text);
        Get<FrontlineButton>(panel, "isContextualFilteringEnabled").Click();
        Assert.Equal(new[] { ",TrueFalse", ";TrueFalse", ";TrueTrue" }, notified);

        isOpen.Value = true;
        Raise(events["procedureSelectedEvent"], new Procedure());
        Assert.False(isOpen.Value);
    }

    [Fact]
    public void APartIsGreyedOutAndRestored_ItsMaterialsAreRecordedForTheMaterialEditor_AndItIsHighlightedInTheList()
    {
        using var host = new Part037Host(false, Part037TwinRuntimeTests.TwinGlobals);
        Part037TwinRuntimeTests.Twin twin = Part037TwinRuntimeTests.NewTwin();
        var seal = twin.Seal.GetComponent<InteractableObject>();
        Material sealMaterial = seal.GetComponent<MeshRenderer>().sharedMaterial;
        var sealData = new LocalStandardMaterialData(sealMaterial);
        var materials = ScriptableObject.CreateInstance<MaterialsByMaterial>();
        materials.Value = new Dictionary<Material, LocalMaterialData> { [sealMaterial] = sealData };
        var service = ScriptableObject.CreateInstance<InteractableObjectMaterialImplementation>();
        SetField(service, "grayedOutMaterial", new Material(Shader.Find("Standard")) { name = "Grayed Out" });
        SetField(service, "materialToMaterialDataDictionary", materials);

        service.GrayOutPart(seal.Identifier);
        Assert.Equal("Grayed Out", seal.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.False(seal.GetComponent<Collider>().enabled);
        service.ReversePartMaterials(seal.Identifier);
        Assert.Same(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.True(seal.GetComponent<Collider>().enabled);
        // A renderer with more slots than recorded start materials gets back those it has.
        seal.GetComponent<MeshRenderer>().sharedMaterials = new[] { sealMaterial, sealMaterial };
        service.GrayOutPart(seal.Identifier);
        service.ReversePartMaterials(seal.Identifier);
        Assert.Same(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterials[0]);
        Assert.True(seal.GetComponent<Collider>().enabled);

        // A deleted part leaves the material editor's record and comes back with its undo.
        service.RegisterMaterialsToMaterialEditor(new[] { seal.Identifier, "", "no-such-part" });
        Assert.Equal(new[] { (0, seal.Identifier) }, sealData.GetPartsHashSet().ToArray());
        service.UnregisterMaterialsToMaterialEditor(new[] { seal.gameObject });
        Assert.Empty(sealData.GetPartsHashSet());

        service.HighLightPart(seal.Identifier);
        Player.RunFrames(3);
        Assert.Contains(seal.gameObject, SELVEVIK.Managers.HighlightManager.Instance.HighlightedGameObjects);

        // A skinned part comes back as a mesh part does.
        Object.DestroyImmediate(seal.GetComponent<MeshRenderer>());
        var skinned = seal.gameObject.AddComponent<SkinnedMeshRenderer>();
        skinned.sharedMaterial = sealMaterial;
        service.GrayOutPart(seal.Identifier);
        service.ReversePartMaterials(seal.Identifier);
        Assert.Same(sealMaterial, skinned.sharedMaterial);
        Assert.True(seal.GetComponent<Collider>().enabled);
    }
}
