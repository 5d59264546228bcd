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
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine.SceneManagement;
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
    public void SwitchingToVRInTheTwin_StartsTheLoaderTheRigTheToolkitAndTheHeadsetsMenus_AndSwitchingBackRestoresTheDesktop()
    {
        Player.Reset();
        Player.PersistentDataPath = TestHost.FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        Program.Asset<ScriptableVariable<Procedure>>("activeDigitalTwin").Value = new Procedure { ProcedureName = "Pump" };
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        XRGeneralSettings.Instance.Manager.activeLoaders.Add(ScriptableObject.CreateInstance<HeadsetLoader>());
        VRManager vr = VRManager.Instance;
        GameObject cameras = GameObject.Find("Cameras");
        GameObject xrUI = TestHost.Get<GameObject>(vr, "XrUI");
        Assert.Same(cameras, vr.CamerasParent);
        Assert.False(xrUI.activeSelf);

        RuntimeXrManager.Instance.SetVrState(true);
        Player.Step();
        Assert.True(VRManager.IsVRSystemInitialing);
        Assert.True(Player.RunUntil(() => !VRManager.IsVRSystemInitialing, 3000));

        Assert.True(XRGeneralSettings.Instance.Manager.isInitializationComplete);
        Assert.False(cameras.activeSelf);
        Camera vrCamera = vr.MrtkCameraGameObject.GetComponentInChildren<Camera>();
        Assert.Same(vrCamera, Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main);
        Assert.Equal((int)RuntimeSceneManager.Instance.ActiveCameraLayerMask, vrCamera.cullingMask);
        Assert.True(MixedRealityToolkit.Instance.isActiveAndEnabled);
        Assert.True(xrUI.activeSelf && TestHost.Get<GameObject>(vr, "VRMainMenuUI").activeSelf);
        Assert.Equal(vr.CanvasUISortingOrder, vr.ProcedureUICanvas.sortingOrder);
        Assert.Same(CoreServices.InputSystem.FocusProvider.UIRaycastCamera, vr.ProcedureUICanvas.worldCamera);
        // The headset's twin menu is up, its parts catalog toggle opening the catalog panel.
        xrUI.transform.Find("XR Twin Main Menu/partsCatalogToggle").GetComponent<FrontlineButton>().Click();
        Assert.True(xrUI.transform.Find("XR Parts Catalog/contentHolder").gameObject.activeSelf);
        // The controllers' turn input turns the rig a step about the head.
        var turn = vr.MrtkCameraGameObject.GetComponent<SELVEVIK.RuntimeManagment.VR.VrPlayerRotator>();
        turn.OnRotateStart(1);
        turn.OnRorateEnd(1);
        Player.RunFrames(30);
        Assert.Equal(30f, vr.MrtkCameraGameObject.transform.eulerAngles.y, 1);

        RuntimeXrManager.Instance.SetVrState(false);
        Player.RunFrames(20);
        Assert.True(cameras.activeSelf);
        Assert.True(vr.MrtkCameraGameObject == null);
        Assert.Null(MixedRealityToolkit.Instance);
        Assert.False(xrUI.activeSelf);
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

        // A lobby in French alone keeps French, whichever language the last lobby's dropdown held;
        // a lobby whose default is its first language selects that one.
        var language = Asset<ScriptableVariable<MultiLanguage.Language>>("procedureSelectedLanguage");
        languages.value = 1;
        var frenchStep = new Node();
        frenchStep.StepHeaderMulti["FR"] = "Fermer le capot";
        service.OpenProcedureLobby(new Procedure { ProcedureIdentifier = "p-cover", ProcedureName = "Close the cover", DefaultLanguage = "FR", NestedNodes = new List<Node> { frenchStep } });
        Assert.Equal(MultiLanguage.Language.FRENCH, language.Value);
        procedure.DefaultLanguage = "EN-US";
        service.OpenProcedureLobby(procedure);
        Assert.Equal(MultiLanguage.Language.ENGLISH_US, language.Value);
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
