using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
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

    /// <summary>
    /// The twin scene the start builds, over the main menu, with the parts' selection and the parts
    /// tree its loader fills, and a loaded model: a pump whose housing holds an impeller and a seal, each a part with its data.
    /// </summary>
    private static (ShowInPartsListManager Parts, Transform Impeller, Transform Seal) TwinWithPump()
    {
        Player.Reset();
        TestHost.FreshDataFolder();
        Program.RegisterScenes();
        // The start's login scene, whose theme manager stays for the scenes after it.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        Player.RunFrames(2);
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Player.RunFrames(2);
        TestHost.TwinLoaded();
        var zero = SceneObject<ZeroStateManager>("Pump", pump => pump.ResetOnStart = false);
        Transform housing = Part("Housing", zero.transform).transform;
        Transform impeller = Part("Impeller", housing).transform;
        impeller.localPosition = new Vector3(0, 0, 1);
        Transform seal = Part("Seal", housing).transform;
        seal.localPosition = new Vector3(0, 1, 0);
        zero.RuntimeSetup();
        Object.FindObjectOfType<SceneObjectsLoader>().GetAllSceneManagers();
        Player.RunFrames(3);
        return (ShowInPartsListManager.Instance, impeller, seal);
    }

    /// <summary>The cursor over a part: the engine tells the part under it (its mouse raycast), as each frame does.</summary>
    private static void Hover(Transform part)
    {
        part.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Clicks, then runs frames until the selection changes (a part's click command
    /// validates on a worker thread before it selects).</summary>
    private static void Click(bool withCtrl = false)
    {
        var before = ShowInPartsListManager.instance.clickedItems.ToList();
        if (withCtrl)
        {
            Player.PressKey(KeyCode.LeftControl);
        }
        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        Player.Step();
        if (withCtrl)
        {
            Player.ReleaseKey(KeyCode.LeftControl);
        }
        Assert.True(Player.RunUntil(() => !ShowInPartsListManager.instance.clickedItems.SequenceEqual(before), 3000));
        Player.RunFrames(3);
    }

    [Fact]
    public void AClickOnAPartSelectsIt_ACtrlClickAddsAnother_AndAClickOnTheSelectedPartAloneLetsItGo()
    {
        var (parts, impeller, seal) = TwinWithPump();
        InteractableObjectHolder Holder(Transform part) => part.GetComponent<InteractableObject>().HolderRef;
        HotkeyManager.EnableHotkeys();
        Player.SetMouse(new Vector2(400, 300));
        Player.Step();

        Hover(impeller);
        Click();
        Assert.Equal(new[] { Holder(impeller) }, parts.clickedItems);
        Assert.NotNull(impeller.GetComponent<XRHighlight>());
        Assert.True(impeller.GetComponent<XRHighlight>().Highlighted);
        Assert.Equal("Impeller", TestHost.Get<TMPro.TextMeshProUGUI>(TestHost.Get<ShowInPartsListUIController>(parts, "rightClickMenu"), "titleText").text);

        Hover(seal);
        Click(withCtrl: true);
        Assert.Equal(new[] { Holder(impeller), Holder(seal) }, parts.clickedItems);
        Assert.Equal("2 parts selected", TestHost.Get<TMPro.TextMeshProUGUI>(TestHost.Get<ShowInPartsListUIController>(parts, "rightClickMenu"), "titleText").text);

        // A plain click picks the seal alone; a second one lets it go.
        Click();
        Assert.Equal(new[] { Holder(seal) }, parts.clickedItems);
        Assert.Equal("Impeller", impeller.GetComponent<MeshRenderer>().sharedMaterial.name);
        Click();
        Assert.Empty(parts.clickedItems);
    }

    [Fact]
    public void XRayingTheActiveSubsystemFromTheMenu_IsAnUndoableCommandThatGivesBackTheStateItFound()
    {
        var (parts, impeller, seal) = TwinWithPump();
        parts.XrayMat = new Material(Shader.Find("Standard")) { name = "X-Ray" };
        Transform housing = impeller.parent;
        Device pump = SceneObject<Device>("Pump Device", device =>
        {
            var xray = device.gameObject.AddComponent<SELVEVIK.Generic.MaterialManager>();
            Complete(xray);
            xray.GameObjectsFilter = new List<GameObject> { housing.gameObject };
            xray.Materials = new List<Material>();
            device.DeviceMaterialManager = xray;
        });
        Player.Step();
        // The twin's subsystems manager has made the pump the active device.
        Asset<ScriptableVariable<Device>>("activeDevice").Value = pump;
        var xrayToggle = new ScriptableEventInvoker<bool>(Asset<ScriptableEvent<bool>>("subsystemsXRayChangedEvent"));

        xrayToggle.Invoke(true);
        Assert.True(Player.RunUntil(() => pump.DeviceMaterialManager.IsXrayOn(), 3000));

        UndoRedoManager.Instance.Undo();
        Assert.True(Player.RunUntil(() => !pump.DeviceMaterialManager.IsXrayOn(), 3000));
        UndoRedoManager.Instance.Redo();
        Assert.True(Player.RunUntil(() => pump.DeviceMaterialManager.IsXrayOn(), 3000));
    }
}
