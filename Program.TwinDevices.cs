using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The twin's device menu in the twin scene: part 037's main DeviceUI with the managers it lists
/// the active device on (its components, sub-devices, locations and operations) and its
/// operations panel, where the device's custom buttons stand.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The device menu, the scene's main one (it registers with the subsystems manager and enters
    /// the scene's main device as it starts): its header, its panel, the menu's buttons (the parts
    /// catalog, subsystems, operations and procedures toggles), its scaler (a panel opens once the
    /// menu is widened under the pointer), the operations panel with the custom button's prefab, and
    /// its managers each with the row it instantiates. Its locations are the hotspots' (the one
    /// LocationsManager of the scene). It reads the twin's device as it starts, so it joins the
    /// twin's part of the scene (returned for that list), after the hotspots.
    /// </summary>
    private static GameObject TwinDeviceMenu(Canvas canvas)
    {
        GameObject menuObject = Child("Device Menu", canvas.transform);
        menuObject.AddComponent<Panel>();
        var menu = menuObject.AddComponent<DeviceUI>();
        menu.IsMainMenu = true;
        menu.DeviceHeader = new[] { Child("Device Header", menuObject.transform).AddComponent<Text>() };
        var scaler = menuObject.AddComponent<MenuScaler>();
        Wire(scaler, "changeSizeObjects", new System.Collections.Generic.List<RectTransform> { (RectTransform)menuObject.transform });
        Wire(menu, "menuScaler", scaler);
        Toggles(menu, "partsCatalogButton", "subSystemsButton", "operationsButton", "proceduresButton");
        Wire(menu, "operationsPanel", Child("Operations Panel", menuObject.transform, false));
        var customButton = Child("Custom Button", menuObject.transform, false).AddComponent<TeldazoButton>();
        customButton.textRef = NewText("Label", customButton.transform);
        menu.CustomButtonPrefab = customButton.gameObject;

        // The device's components, a toggle each, whose press the manager hears: the row's click
        // turns its Toggle (the state the row reads) before the press reaches the manager.
        var components = Add<ComponentsManager>(menuObject, "Components");
        components.ComponentParent = Child("List", components.transform).transform;
        var componentRow = Child("Component Row", components.transform, false).AddComponent<UIToggle>();
        componentRow.ToggleRef = componentRow.gameObject.AddComponent<Toggle>();
        componentRow.ButtonHeader = Child("Header", componentRow.transform).AddComponent<Text>();
        UnityEventTools.AddPersistentListener(componentRow.OnPressed, components.OnComponentPressed);
        components.ComponentPrefab = componentRow.gameObject;

        // The main device's sub-devices, a button each, which enters its device.
        var subDevices = Add<DeviceListManager>(menuObject, "Sub Devices");
        subDevices.CreateListOnStart = true;
        subDevices.DeviceParent = Child("List", subDevices.transform).transform;
        var deviceRow = Child("Device Row", subDevices.transform, false).AddComponent<UIButton>();
        deviceRow.ButtonHeader = Child("Header", deviceRow.transform).AddComponent<Text>();
        UnityEventTools.AddPersistentListener(deviceRow.OnPressed, subDevices.OnDevicePressed);
        subDevices.DevicePrefab = deviceRow.gameObject;

        // The device's operations (its interaction module's buttons), in the operations panel.
        var operations = Add<InteractionsManager>(menuObject, "Operations");
        operations.ButtonPrefab = NewButton("Operation Button", operations.transform);
        operations.ButtonPrefab.gameObject.SetActive(false);

        menu.DeviceComponentsManager = new[] { components };
        menu.SubDeviceListManager = new[] { subDevices };
        menu.DeviceInteractionsesManager = new[] { operations };
        menu.DeviceLocationsManager = new[] { Object.FindObjectOfType<LocationsManager>(true) };
        return menuObject;
    }
}
