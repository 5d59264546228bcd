using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's parts and their tools: a selected part's materials swapped for highlight copies and
/// given back (XRHighlight through the highlight manager), an assembly's parts' materials handed to
/// the material editor (SelectAllPartsInAssemblyController), a subsystem x-rayed as an undoable
/// command (XRaySubsystemCommandConfig), a catalog's text property typed in (StringPropertyViewer).
/// </summary>
public class Part037PartsSelectionTests
{
    /// <summary>A part of the model as the twin's zero state sets it up: a cube with its own material and its data.</summary>
    private static InteractableObject Part(string name, Transform parent = null, Color? color = null)
    {
        var part = GameObject.CreatePrimitive(PrimitiveType.Cube);
        part.name = name;
        part.transform.SetParent(parent, false);
        part.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name, color = color ?? Color.gray };
        var data = part.AddComponent<InteractableObject>();
        data.RefreshData();
        return data;
    }

    [Fact]
    public void AHighlightedPart_ShowsHighlightCopiesOfItsMaterialsInTheChosenColour_AndGetsItsOwnBack()
    {
        Player.Reset();
        Complete(HighlightManager.Instance);
        var highlight = new Material(Shader.Find("Standard")) { name = "Highlight" };
        SceneObject<RuntimeXrManager>("Runtime Xr Manager", xr => xr.XRHighlightMaterial = highlight);
        Player.Step();
        InteractableObject housing = Part("Housing", color: Color.gray);
        InteractableObject seal = Part("Seal", housing.transform, Color.blue);
        Material housingMaterial = housing.GetComponent<MeshRenderer>().sharedMaterial;
        Material sealMaterial = seal.GetComponent<MeshRenderer>().sharedMaterial;
        var options = new HighlightOptions { implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight, copyMaterialData = true, alpha = 1f };

        HighlightManager.Instance.HighlightObject(housing.gameObject, Color.yellow, options, 0.5f);

        Material shown = housing.GetComponent<MeshRenderer>().sharedMaterial;
        Assert.NotSame(housingMaterial, shown);
        Assert.Equal(highlight.shader, shown.shader);
        Assert.Equal(Color.yellow, shown.color);
        Assert.Equal(Color.gray, shown.GetColor("_DefaultColor"));
        Assert.Equal(0.5f, shown.GetFloat("_OverlayWeight"));
        Assert.NotSame(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal(Color.yellow, housing.GetComponent<XRHighlight>().OverrideColor);
        Assert.Contains(housing.gameObject, HighlightManager.Instance.HighlightedGameObjects);

        HighlightManager.Instance.UnHighlightObject(housing.gameObject);
        Player.Step();
        Assert.Same(housingMaterial, housing.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(sealMaterial, seal.GetComponent<MeshRenderer>().sharedMaterial);
    }

    [Fact]
    public void SelectingAllPartsOfAnAssembly_HandsTheMaterialEditorEachPartsOwnMaterials()
    {
        Player.Reset();
        InteractableObject housing = Part("Housing");
        InteractableObject impeller = Part("Impeller", housing.transform);
        InteractableObject seal = Part("Seal", housing.transform);
        impeller.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Painted over" };
        SceneObject<SelectAllPartsInAssemblyController>("Select All Parts In Assembly");
        var materials = Asset<ScriptableVariable<Dictionary<string, List<Material>>>>("selectedInteractableMaterials");
        Asset<ScriptableVariable<Dictionary<string, GameObject>>>("selectedInteractableGameObjects").Value = new Dictionary<string, GameObject> { [housing.Identifier] = housing.gameObject };
        Player.Step();

        new ScriptableEventInvoker(Asset<ScriptableEvent>("onSelectAllPartsInAssemblyButtonPressedEvent")).Invoke();

        Assert.Equal(new[] { housing.Identifier, impeller.Identifier, seal.Identifier }.OrderBy(id => id), materials.Value.Keys.OrderBy(id => id));
        Assert.Equal(new[] { "Impeller" }, materials.Value[impeller.Identifier].Select(material => material.name));
        Assert.Equal(new[] { "Seal" }, materials.Value[seal.Identifier].Select(material => material.name));
    }

    [Fact]
    public void ACatalogTextProperty_TakesTypedTextOnOneLine_AndKeepsItsValueAgainstBlankText()
    {
        Player.Reset();
        AppManagers();
        var property = SceneObject<StringPropertyViewer>("Assembly Name", viewer =>
        {
            var field = TestHost.Child("Input", viewer.transform).AddComponent<FrontlineInputField>();
            field.placeholder = TestHost.Child("Placeholder", field.transform).AddComponent<FrontlineText>();
            TestHost.SetField(viewer, "_inputField", field);
            TestHost.SetField(viewer, "propertyName", TestHost.Child("Name", viewer.transform).AddComponent<TMPro.TextMeshProUGUI>());
        });
        var field = TestHost.Get<FrontlineInputField>(property, "_inputField");
        var updates = new List<string>();
        var ends = new List<string>();
        property.OnValueUpdate += updates.Add;
        property.OnValueChanged += ends.Add;
        Player.Step();
        property.SetProperty("Assembly", "Pump", "No assembly");
        Assert.Equal("Pump", field.text);
        Assert.Equal("No assembly", field.placeholder.GetComponent<TMPro.TMP_Text>().text);

        field.text = "Pump\nhousing";
        Player.Step();
        Assert.Equal("Pump housing", field.text);
        field.text = "   ";
        Player.Step();
        Assert.Equal("Pump housing", field.text);
        field.onEndEdit.Invoke(field.text);

        Assert.Equal(new[] { "Pump housing" }, updates);
        Assert.Equal(new[] { "Pump housing" }, ends);
    }
}
