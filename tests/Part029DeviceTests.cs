using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 029, a twin's devices (DeviceManager) in the twin viewer scene the start builds: entering a
/// device names it, tells which of its tools it has, and moves the camera to its main view;
/// isolating the device puts its parts on the isolation layer until it is reset.
/// </summary>
public class Part029DeviceTests
{
    private static Device NewDevice(string name, Vector3 view, GameObject part)
    {
        GameObject deviceObject = new GameObject(name);
        deviceObject.SetActive(false);
        var device = deviceObject.AddComponent<Device>();
        device.DeviceName = name;
        device.DeviceElements = new List<GameObject> { part };
        device.DeviceCompenents = new[] { new Device.DeviceCompenent { CompenentName = "Seal", CompenentParts = new[] { part } } };
        device.HasExtract = false;
        GameObject location = new GameObject(name + " View");
        location.transform.position = view;
        device.MainLocation = new Device.Location { Name = "Main", Position = location, ZDistance = 2 };
        // The device's x-ray, as the twin's prefab holds it.
        var xray = deviceObject.AddComponent<SELVEVIK.Generic.MaterialManager>();
        Part029AdUi.WireAssets(xray);
        xray.GameObjectsFilter = new List<GameObject> { part };
        deviceObject.SetActive(true);
        return device;
    }

    [Fact]
    public void DeviceManager_EnteringADeviceNamesItMovesTheCameraToItAndIsolatesItsParts()
    {
        Player.Reset();
        Player.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FrontlineTests", System.Guid.NewGuid().ToString("N"));
        Program.RegisterScenes();
        SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, LoadSceneMode.Additive);
        Player.RunFrames(2);
        DeviceManager manager = DeviceManager.Instance;
        Assert.Same(RuntimeSceneManager.Instance, manager.RuntimeSceneManager);

        GameObject seal = GameObject.CreatePrimitive(PrimitiveType.Cube);
        GameObject housing = GameObject.CreatePrimitive(PrimitiveType.Cube);
        manager.AllDevices = new List<Device> { NewDevice("Pump", new Vector3(0, 0, 5), housing), NewDevice("Seal Kit", new Vector3(3, 1, 5), seal) };
        manager.DeviceHeader = new[] { new GameObject("Header", typeof(RectTransform)).AddComponent<Text>() };
        var states = new Dictionary<string, bool>();
        manager.SetDeviceComponentsState.AddListener(state => states["components"] = state);
        manager.SetDeviceExtractState.AddListener(state => states["extract"] = state);
        manager.SetDeviceXrayState.AddListener(state => states["xray"] = state);
        int entered = 0;
        manager.AllDevices[1].OnDeviceEnter.AddListener(() => entered++);
        Transform camera = manager.RuntimeSceneManager.MainCamera.transform;
        Assert.True(Vector3.Distance(camera.position, new Vector3(3, 1, 5)) > 1);

        manager.ActivateDevice(1);
        Player.RunFrames(180);

        Assert.Equal("Seal Kit", manager.DeviceHeader[0].text);
        Assert.Equal(1, entered);
        Assert.True(states["components"]);
        Assert.False(states["extract"]);
        Assert.True(states["xray"]);
        // The camera rig's pivot is at the device's main view.
        Assert.True(Vector3.Distance(camera.position, new Vector3(3, 1, 5)) < 0.01f);

        manager.SetMainDeviceIso(true);
        Assert.Equal(manager.RuntimeSceneManager.IsoLayer, seal.layer);
        Assert.True(manager.ExplodeButton.activeSelf);
        manager.SetMainDeviceIso(false);
        Assert.Equal(manager.RuntimeSceneManager.DefaultLayer, seal.layer);
    }
}
