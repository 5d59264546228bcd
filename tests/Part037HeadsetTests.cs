using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Microsoft.MixedReality.Toolkit;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment.VR;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.XR.Management;
using Xunit;
using static Part037SzHost;

/// <summary>
/// Part 037's headset side: switching to VR starts the XR loader, MRTK's camera rig and toolkit and
/// the VR menus (VRManager), up to where the headset would answer, and switching back undoes it;
/// the headset's procedure lobby; its dropdown.
/// </summary>
public class Part037HeadsetTests
{
    private sealed class HeadsetLoader : XRLoader
    {
    }

    [Fact]
    public void SwitchingToVR_StartsTheLoaderTheRigTheToolkitAndTheMenus_AndSwitchingBackRestoresTheDesktop()
    {
        Player.Reset();
        AppManagers();
        var desktopCamera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var cameras = new GameObject("Cameras");
        desktopCamera.transform.SetParent(cameras.transform);
        var rigPrefab = new GameObject("MRTK Camera Rig");
        TestHost.Child("VR Camera", rigPrefab.transform).AddComponent<Camera>();
        Player.AsPrefab(rigPrefab);
        var toolkitPrefab = new GameObject("MRTK Toolkit");
        toolkitPrefab.SetActive(false);
        toolkitPrefab.AddComponent<MixedRealityToolkit>().enabled = false;
        Player.AsPrefab(toolkitPrefab).SetActive(true);
        XRGeneralSettings.Instance.Manager.activeLoaders.Add(ScriptableObject.CreateInstance<HeadsetLoader>());

        var vr = SceneObject<VRManager>("VR Manager", manager =>
        {
            manager.MrtkCameraPrefab = rigPrefab;
            manager.MrtkToolkitPrefab = toolkitPrefab;
            manager.CamerasParent = cameras;
            manager.ProcedureUICanvas = TestHost.Child("ProcedureUI", manager.transform).AddComponent<Canvas>();
            TestHost.SetField(manager, "ProcedureUI", manager.ProcedureUICanvas.gameObject);
        });
        vr.MrtkCameraGameObject = vr.MrtkToolkitGameObject = null;
        var xr = SceneObject<RuntimeXrManager>("Runtime Xr Manager");
        GameObject menu = TestHost.Get<GameObject>(vr, "VRMainMenuUI");
        Player.Step();
        Assert.False(VRManager.IsVRSystemActiveLoader() && XRGeneralSettings.Instance.Manager.isInitializationComplete);

        // The desktop's MRTK pointers have looked up the main camera, as they do while the app runs.
        Assert.Same(desktopCamera.GetComponent<Camera>(), Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main);

        xr.SetVrState(true);
        Player.Step();
        Assert.True(VRManager.IsVRSystemInitialing);
        Assert.True(Player.RunUntil(() => !VRManager.IsVRSystemInitialing, 300));

        Assert.True(XRGeneralSettings.Instance.Manager.isInitializationComplete);
        Assert.False(cameras.activeSelf);
        Camera vrCamera = vr.MrtkCameraGameObject.GetComponentInChildren<Camera>();
        Assert.Same(vrCamera, Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main);
        Assert.True(MixedRealityToolkit.Instance.isActiveAndEnabled);
        Assert.True(menu.activeSelf && TestHost.Get<GameObject>(vr, "XrUI").activeSelf);
        Assert.Equal(vr.CanvasUISortingOrder, vr.ProcedureUICanvas.sortingOrder);
        Assert.Same(CoreServices.InputSystem.FocusProvider.UIRaycastCamera, vr.ProcedureUICanvas.worldCamera);

        xr.SetVrState(false);
        Player.RunFrames(20);
        Assert.True(cameras.activeSelf);
        Assert.True(vr.MrtkCameraGameObject == null);
        Assert.Null(MixedRealityToolkit.Instance);
        Assert.False(menu.activeSelf);
        Assert.Null(vr.ProcedureUICanvas.worldCamera);
        Assert.Equal(0, vr.ProcedureUICanvas.sortingOrder);
    }

    [Fact]
    public void TheHeadsetsLobby_OffersTheProceduresWaysToStart_ItsModelsAndLanguages()
    {
        Player.Reset();
        AppManagers();
        var items = new Dictionary<string, Procedure>
        {
            ["dt-pump"] = new Procedure { ProcedureIdentifier = "dt-pump", ProcedureName = "Pump" },
            ["dt-skid"] = new Procedure { ProcedureIdentifier = "dt-skid", ProcedureName = "Skid" },
        };
        Asset<ScriptableVariable<Dictionary<string, Procedure>>>("activeProjectItems").Value = items;
        Asset<ScriptableVariable<Project>>("activeProject").Value = new Project { ProjectName = "Plant 4" };
        var lobby = SceneObject<XRProcedureLobbyViewer>("Procedure Lobby");
        var service = ScriptableObject.CreateInstance<ProcedureOpeningService>();
        Complete(service);
        var opened = new List<Procedure>();
        var openListener = new ScriptableEventListener<Procedure>(Asset<ScriptableEvent<Procedure>>("openProcedureEvent"));
        openListener += opened.Add;
        var step = new Node();
        step.StepHeaderMulti["EN-US"] = "Open the cover";
        step.StepHeaderMulti["FR"] = "Ouvrir le capot";
        var procedure = new Procedure
        {
            ProcedureIdentifier = "p-seal", ProcedureName = "Replace the seal", AllowRun = Procedure.RunProcedureInEnum.both,
            ThreeDModelsConnected = new List<string> { "dt-gone", "dt-skid", "dt-pump" }, DefaultLanguage = "FR", NestedNodes = new List<Node> { step }
        };

        service.OpenProcedureLobby(procedure);

        Assert.Equal("Replace the seal", TestHost.Get<FrontlineText>(lobby, "procedureNameText").text);
        var connected = Asset<ScriptableVariable<string>>("connectedDigitalTwin");
        Assert.Equal("dt-skid", connected.Value);
        var twins = TestHost.Get<FrontlineDropdown>(lobby, "connectedDigitalTwinsDropdown");
        Assert.True(twins.gameObject.activeSelf);
        Assert.Equal(new[] { "Skid", "Pump" }, twins.options.Select(option => option.text));
        twins.value = 1;
        Assert.Equal("dt-pump", connected.Value);
        var languages = TestHost.Get<FrontlineDropdown>(lobby, "languageDropdown");
        Assert.Equal(MultiLanguage.Language.FRENCH, Asset<ScriptableVariable<MultiLanguage.Language>>("procedureSelectedLanguage").Value);
        languages.value = 0;
        Assert.Equal(MultiLanguage.Language.ENGLISH_US, Asset<ScriptableVariable<MultiLanguage.Language>>("procedureSelectedLanguage").Value);

        TestHost.Get<FrontlineButton>(lobby, "start3DProcedureButton").Click();
        Assert.Equal("dt-pump", connected.Value);
        TestHost.Get<FrontlineButton>(lobby, "start2DProcedureButton").Click();
        Assert.Equal(string.Empty, connected.Value);
        Assert.Equal(new[] { procedure, procedure }, opened);
    }

    [Fact]
    public void TheHeadsetsDropdown_SelectsOneOptionAtATime_AndClosesOnAChoice()
    {
        Player.Reset();
        var optionPrefab = new GameObject("Option", typeof(RectTransform)).AddComponent<Toggle>();
        TestHost.Child("Label", optionPrefab.transform).AddComponent<TextMeshProUGUI>();
        Player.AsPrefab(optionPrefab.gameObject);
        var dropdown = SceneObject<VRDropDown>("Subsystem", list => list.optionPrefab = optionPrefab);
        var chosen = new List<int>();
        dropdown.onValueChanged += chosen.Add;
        Player.Step();
        dropdown.AddOption("Pump");
        dropdown.AddOption("Seal");
        dropdown.AddOption("Valve");
        Assert.Equal(new[] { 0 }, chosen);
        Assert.Equal("Pump", dropdown.title.text);

        dropdown.openToggle.isOn = true;
        Assert.True(dropdown.panel.gameObject.activeSelf);
        dropdown.content.GetComponentsInChildren<Toggle>()[2].isOn = true;

        Assert.Equal(new[] { 0, 2 }, chosen);
        Assert.Equal(2, dropdown.value);
        Assert.Equal("Valve", dropdown.title.text);
        Assert.False(dropdown.content.GetComponentsInChildren<Toggle>()[0].isOn);
        Assert.False(dropdown.panel.gameObject.activeSelf);
    }
}
