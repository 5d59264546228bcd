using System.Collections.Generic;
using System.Linq;
using Frontline.Modules.WELSANIA;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

/// <summary>The start's builder of the main menu scene (build index 1, ApplicationConfig.MainMenuSceneName).</summary>
public static partial class Program
{
    /// <summary>
    /// What the main menu holds: its camera, event system and canvas; the managers every scene after
    /// the login finds (the integration layer, Functions, the panel manager, the post-login manager,
    /// the asset bundle loader); the knowledge base (its controllers and page, breadcrumbs, item
    /// cards, the item loading page and the overlay canvas); the procedure runtime (the flow
    /// controller, the session manager, the 2D step panel and the player controls) and the twin
    /// loader. A part adds its objects in <see cref="AddMainMenuObjects"/>.
    /// </summary>
    public static void BuildMainMenuScene()
    {
        Canvas canvas = SceneFrame();

        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        new GameObject("Functions").AddComponent<Functions>();
        new GameObject("Panel Manager").AddComponent<PanelManager>();
        new GameObject("Post Login Manager").AddComponent<PostLoginManager>();
        new GameObject("Asset Bundle Loader").AddComponent<AssetBundleLoader>();

        GameObject controllers = new GameObject("Controllers");
        Add<KnowledgeBaseController>(controllers);
        Add<KnowledgeBaseProjectsController>(controllers);
        Add<KnowledgeBaseFoldersController>(controllers);
        Add<KnowledgeBaseItemsController>(controllers);
        Add<TopBarController>(controllers);
        Add<FavoritsAndRecentlyViewdController>(controllers);
        Add<OverlayCanvasController>(controllers);

        Add<TopBarViewer>(canvas.gameObject, "Top Bar");
        Add<BreadcrumbsViewer>(canvas.gameObject, "Breadcrumbs");
        Add<KnowledgeBasePageViewer>(canvas.gameObject, "Knowledge Base Page");
        Add<OverlayCanvasViewer>(canvas.gameObject, "Overlay Canvas");
        Add<ItemLoadingPageViewer>(canvas.gameObject, "Item Loading Page");
        Add<LoadingBarViewer>(canvas.gameObject, "Loading Bar");
        Add<LoadingToastPopupViewer>(canvas.gameObject, "Loading Toast");

        GameObject procedures = new GameObject("Procedure Runtime");
        Add<ProcedureFlowController>(procedures);
        Add<ProcedureSessionRuntimeManager>(procedures);
        Add<ProcedureNodeViewer>(canvas.gameObject, "Procedure Node");
        Add<ProcedurePlayerViewer>(canvas.gameObject, "Procedure Player");
        Add<DigitalTwinLoadingController>(new GameObject("Digital Twin Loading"));

        AddMainMenuObjects(canvas);

        string scene = SELVEVIK.Static.ApplicationConfig.MainMenuSceneName;
        UIManagers(scene, canvas, Prefab<KnowledgeBaseItemViewer>("Knowledge Base Item"));
        Complete(scene);
    }

    /// <summary>The objects the parts' jobs add to the main menu, beside the frame above.</summary>
    private static void AddMainMenuObjects(Canvas canvas)
    {
    }

    #region Scene helpers

    /// <summary>A scene's camera, event system and canvas.</summary>
    private static Canvas SceneFrame()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        return new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    }

    /// <summary>A script on its own child of the parent, or on the parent when no name is given.</summary>
    private static T Add<T>(GameObject parent, string name = null) where T : Component
    {
        return (name == null ? parent : Child(name, parent.transform)).AddComponent<T>();
    }

    /// <summary>A prefab asset of the viewer, its elements blank, as the viewers manager's list names it.</summary>
    private static Viewer Prefab<T>(string name) where T : Viewer
    {
        GameObject root = new GameObject(name, typeof(RectTransform));
        T viewer = root.AddComponent<T>();
        Assets(viewer);
        Blank(viewer, 0);
        Player.AsPrefab(root);
        root.SetActive(true);
        return viewer;
    }

    /// <summary>
    /// The scene's UI managers, as the scene lists them: the scene UI manager with the scene's
    /// controllers and the viewers manager with its viewers and prefabs.
    /// </summary>
    private static void UIManagers(string scene, Canvas canvas, params Viewer[] prefabs)
    {
        var sceneUI = new GameObject("Scene UI Manager").AddComponent<SceneUIManager>();
        Wire(sceneUI, "mainCanvas", canvas);
        Wire(sceneUI, "controllers", Object.FindObjectsOfType<FrontlineUIController>(true).Where(found => found.gameObject.scene.name == scene).ToList());

        var viewers = new GameObject("Viewers Manager").AddComponent<ViewersManager>();
        Wire(viewers, "prefabs", prefabs.ToList());
        Wire(viewers, "sceneViewers", Object.FindObjectsOfType<Viewer>(true).Where(found => found.gameObject.scene.name == scene).ToList());
    }

    #endregion
}
