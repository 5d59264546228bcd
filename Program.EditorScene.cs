using SELVEVIK.Managers;
using UnityEngine;

/// <summary>The start's builder of the procedure editor scene (ApplicationConfig.EditorSceneName).</summary>
public static partial class Program
{
    /// <summary>
    /// What the editor scene holds: its camera, event system and canvas, and the node-graph editor's
    /// manager on the canvas grid it draws the nodes on. A part adds its objects in
    /// <see cref="AddEditorObjects"/>.
    /// </summary>
    public static void BuildEditorScene()
    {
        Canvas canvas = SceneFrame();
        AppManagers();
        var editor = new GameObject("Procedure IO Scene Manager").AddComponent<ProcedureIOSceneManager>();
        editor.CanvesGrid = Child("Canvas Grid", canvas.transform).GetComponent<RectTransform>();

        AddEditorObjects(canvas);
        Complete(SELVEVIK.Static.ApplicationConfig.EditorSceneName);
    }

    /// <summary>The objects the parts' jobs add to the editor scene, beside the frame above.</summary>
    private static void AddEditorObjects(Canvas canvas)
    {
        // Part 037: the node editor's colours, its side panels, the start and step node templates
        // it copies, and the undo history of its graph.
        var editor = Object.FindObjectOfType<ProcedureIOSceneManager>(true);
        Add<Defines>(canvas.gameObject, "Defines");
        editor.CanvesCamera = Camera.main;
        editor.MainProcedureSidePanel = Add<SELVEVIK.Managers.Panels.MainProcedureSidePanel>(canvas.gameObject, "Main Side Panel");
        editor.MainProcedureSidePanel.ProcedureIoSceneM = editor;
        editor.SidePanels = new[] { editor.MainProcedureSidePanel, Add<SELVEVIK.Managers.Panels.SidePanelBase>(canvas.gameObject, "Step Side Panel") };
        editor.AllAppPanels = new SELVEVIK.Managers.Panelmanager.Panel[0];
        editor.NodePrefabs = new[] { NodeTemplate("Start Node", 0, editor), NodeTemplate("Step Node", 1, editor) };
        editor.VectorLineEnum = new[] { Vector3.up, Vector3.left, Vector3.right, Vector3.down };
        editor.OnReset = new UnityEngine.Events.UnityEvent();
        var history = Add<RedoUndoManager>(canvas.gameObject, "Redo Undo");
        history.ProcedureIOSceneManager = editor;
        history.ProcedureStateHistory = new System.Collections.Generic.List<SELVEVIK.Managers.ProcedureState>();
        history.UndoBtns = new[] { Add<UnityEngine.UI.Button>(canvas.gameObject, "Undo") };
        history.RedoBtns = new[] { Add<UnityEngine.UI.Button>(canvas.gameObject, "Redo") };
        history.OnRedoUndoEvent = new UnityEngine.Events.UnityEvent();
        foreach (SELVEVIK.Managers.Panelmanager.Panel panel in new SELVEVIK.Managers.Panelmanager.Panel[] { editor.MainProcedureSidePanel, editor.SidePanels[1] })
        {
            panel.OnOpen = new UnityEngine.Events.UnityEvent();
            panel.OnClose = new UnityEngine.Events.UnityEvent();
        }
        // Part 037 S-Z: the procedure's info side panel.
        AddPart037SZEditorObjects(canvas);
        // The procedure editor's controls: its toolbar, node templates' points, name and step media.
        AddProcedureEditorControls(canvas);
    }

    /// <summary>A node the editor copies, inactive on the grid: its image, mover and the exit point it repeats.</summary>
    private static SELVEVIK.NodeTypes.NodeUI NodeTemplate(string name, int sidePanel, ProcedureIOSceneManager editor)
    {
        GameObject root = Child(name, editor.CanvesGrid, false);
        root.AddComponent<UnityEngine.UI.Image>();
        root.AddComponent<SELVEVIK.Tools.Mover>().ProcedureIoSceneM = editor;
        var node = root.AddComponent<SELVEVIK.NodeTypes.NodeUI>();
        node.ConnectionsNode = new System.Collections.Generic.List<NodeEntryManager>();
        node.PrefabItem = Child("Exit", root.transform, false).AddComponent<NodeEntryManager>();
        node.OnSelectedFN = new UnityEngine.Events.UnityEvent();
        node.OnDeselectFN = new UnityEngine.Events.UnityEvent();
        node.ReleventSidePanelID = sidePanel;
        node.CreateNodeConnectionOnStart = true;
        return node;
    }
}
