using InnovationJam.UI.ScriptableData;
using SELVEVIK.ContextMenu;
using UnityEngine;

/// <summary>
/// The objects the jobs of part 029's files E to L run on, in the scenes the start builds: each
/// scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the context menu (the knowledge base's and the quick access lists' item
    /// options) and the favourites' quick access list beside the recently viewed one.
    /// </summary>
    private static void AddPart029ELMainMenuObjects(Canvas canvas)
    {
        Add<QuickAccessPanelViewer>(canvas.gameObject, "Favorites Quick Access Panel");

        GameObject menuCanvas = Child("Context Menu Canvas", canvas.transform);
        Child("Content", menuCanvas.transform);
        var menus = new GameObject("Context Menu Manager");
        menus.SetActive(false);
        var manager = menus.AddComponent<FrontlineContextMenuManager>();
        Wire(manager, "contextMenuCanvas", menuCanvas.AddComponent<Canvas>());
        Wire(manager, "raycastBlocker", Add<FrontlineButton>(menuCanvas, "Raycast Blocker"));
        var item = Prefab<ContextMenuItemViewer>("Context Menu Item");
        Wire(manager, "contextMenuItemPrefab", Prefab<ContextMenuViewer>("Context Menu", menu => Wire(menu, "contextMenuItemPrefab", item)));
        menus.SetActive(true);
    }
}
