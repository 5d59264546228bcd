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
    }
}
