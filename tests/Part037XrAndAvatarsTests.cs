using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using RootMotion.FinalIK;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using Object = UnityEngine.Object;

/// <summary>
/// Part 037: AR in the twin scene the start builds (the AR UI the XR manager makes, the AR panel's
/// menu), the Cardboard rig's first view, and an avatar loaded from its address with its look-at
/// bones bound.
/// </summary>
public class Part037XrAndAvatarsTests
{
    private static ScriptableVariable<bool> Flag(string name) => Program.Asset<ScriptableVariable<bool>>(name);

    private static void PickFromTheMenu(string item)
    {
        Object.FindObjectOfType<ContextMenuViewer>().GetComponentsInChildren<ContextMenuItemViewer>().Single(option => option.name == item + " Option")
            .GetComponentInChildren<FrontlineButton>().Click();
        Player.Step();
    }

    [Fact]
    public void Ar_TheArUiShowsWhileArIsOn_AndTheArPanelHidesTheModelAndClosesAr()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(3);
        ARManager arUi = Object.FindObjectOfType<ARManager>(true);
        Assert.NotNull(arUi);

        var buttons = Object.FindObjectOfType<DigitalTwinMainButtonsViewer>();
        FrontlineButton ar = Get<FrontlineButton>(buttons, "arToggle");
        Flag("supportAR").Value = true;
        ar.Click();
        Assert.True(Player.RunUntil(() => arUi.gameObject.activeSelf, 3000));
        arUi.OnPlaceClicked();
        Assert.False(Flag("isPlacingAr").Value);

        ar.Click();
        Player.RunFrames(2);
        PickFromTheMenu("Hide Model");
        Assert.True(RuntimeXrManager.Instance.IsMRActive);

        ar.Click();
        Player.RunFrames(2);
        PickFromTheMenu("Close AR");
        Assert.False(Flag("isAROpen").Value);
        Assert.True(Player.RunUntil(() => !arUi.gameObject.activeSelf, 3000));
    }

    [Fact]
    public void Cardboard_TheViewStartsFacingForward_WhateverWayTheHeadsetFirstLooks()
    {
        Player.Reset();
        var rig = new GameObject("Cardboard");
        rig.SetActive(false);
        var cardboard = rig.AddComponent<CardboardSystem>();
        Transform fixer = new GameObject("Fixer").transform;
        fixer.SetParent(rig.transform);
        Transform head = new GameObject("Camera").transform;
        head.SetParent(fixer);
        SetField(cardboard, "Fixer", fixer);
        SetField(cardboard, "Cam", head);
        SetField(cardboard, "HeadPos", head);

        cardboard.Initialize();
        Player.Step();
        // The headset's first pose: turned 30 degrees to the right.
        head.localEulerAngles = new Vector3(0, 30, 0);
        Player.RunFrames(2);

        Assert.Equal(330f, fixer.localEulerAngles.y, 3);
        Assert.Equal(0f, head.eulerAngles.y, 3);
        Assert.Equal("CardboardVR", cardboard.GetDeviceName());
    }

    [Fact]
    public void Avatar_LoadedFromItsAddress_GetsItsSpineAndNeckBoundToTheLookAt()
    {
        Player.Reset();
        var importer = new GameObject("Avatar Importer").AddComponent<AvatarImporter>();
        var body = new GameObject("Avatar Body");
        body.SetActive(false);
        var lookAt = body.AddComponent<LookAtIK>();
        body.AddComponent<AvatarModel_IKSetter>().avatarImporter = importer;
        body.SetActive(true);
        var loaded = new List<GameObject>();
        // The downloaded model carries the avatar's skeleton.
        importer.OnAvatarLoaded += avatar =>
        {
            Transform spine = new GameObject("Spine").transform;
            spine.SetParent(new GameObject("Hips").transform);
            spine.parent.SetParent(new GameObject("Armature").transform);
            spine.parent.parent.SetParent(avatar.transform);
            new GameObject("Neck").transform.SetParent(spine);
            loaded.Add(avatar);
        };
        Player.Step();

        importer.LoadAvatar("https://models.example/avatars/ana.glb?quality=low");
        Assert.True(Player.RunUntil(() => loaded.Count == 1, 3000));

        Assert.Equal("ana", loaded[0].name);
        Assert.Equal(new[] { "Spine", "Neck" }, lookAt.solver.spine.Select(bone => bone?.transform?.name));
    }
}
