using System.Collections.Generic;
using SELVEVIK.Module.ObjectTargetPlayer;
using UnityEngine;

/// <summary>The twin's panels of part 037's src root files G to R that the part blocks before did not place.</summary>
public static partial class Program
{
    /// <summary>
    /// Part 037 G-R in the twin scene: the hotspots panel (shown by the main menu's hotspots
    /// toggle through isHotspotsToggledOn, its arrows stepping the tour that shows its hotspots),
    /// the inventory list (the scene's inventory, listing the items of the twin's UI data through
    /// the UI data manager) and the AR placement settings (in the placement HUD's container, shown
    /// while a placement runs).
    /// </summary>
    private static void AddPart037GRPanels(Canvas canvas)
    {
        var refs = Object.FindObjectOfType<SceneRefs>(true);
        refs.hotSpotsPanel = Add<HotSpotsPanel>(canvas.gameObject, "Hotspots Panel");
        Toggles(refs.hotSpotsPanel, "showAnnotationsButton", "alwaysShowDescriptionButton", "automaticallyCycleHotspotsButton", "listCollapseToggle");
        refs.hotSpotsPanel.panelRect = (RectTransform)refs.hotSpotsPanel.transform;

        new GameObject("UI Data UI Manager").AddComponent<SELVEVIK.UIDataUIManager>();
        refs.inventory = Add<InventoryListManager>(canvas.gameObject, "Inventory");
        refs.inventory.OnOpen = new UnityEngine.Events.UnityEvent();
        refs.inventory.OnClose = new UnityEngine.Events.UnityEvent();
        refs.inventory.OnCancelEvent = new UnityEngine.Events.UnityEvent();
        refs.inventory.OnFocusEvent = new UnityEngine.Events.UnityEvent();
        refs.inventory.RefreshListOnOpen = true;
        refs.inventory.ItemPrefab = Prefab<InventoryListItem>("Inventory Item").gameObject;
        refs.inventory.ItemPrefabHolder = Child("Content", refs.inventory.transform).transform;
        refs.inventory.AllInventoryListItemsgGameObjects = new List<GameObject>();

        var hud = Object.FindObjectOfType<ARPlacementViewer>(true);
        GameObject container = Child("ViewerContainer", hud.transform);
        Wire(hud, "ViewerContainer", container);
        var settings = Add<PlacementSettingsViewer>(container, "Placement Settings");
        Toggles(settings, "settingsToggle", "continuousTrackingToggle", "autoPlaceToggle");
    }
}
