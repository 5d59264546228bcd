// Stand-in for Battlehub's Runtime Editor (SELVEVIK_Battlehub.RTCommon): the selection and tool
// state the project sets and reads (RTEBase with its Selection and Tools, RuntimeTool,
// RuntimePivotMode), and the marker components ExposeToEditor and RuntimeSelectionInput. It draws no
// gizmo and takes no pointer input: objects move only when the project moves them. Not the real
// library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELVEVIK_Battlehub.RTCommon
{
    public enum RuntimeTool
    {
        None,
        Move,
        Rotate,
        Scale,
        View,
        Rect,
        Custom,
    }

    public enum RuntimePivotMode
    {
        Center,
        Pivot,
        Object,
    }

    /// <summary>The current tool and pivot mode.</summary>
    public class RuntimeTools
    {
        public RuntimeTool Current { get; set; }

        public RuntimePivotMode PivotMode { get; set; }
    }

    public interface IRuntimeSelectionInternal
    {
        void Select(UnityEngine.Object activeObject, UnityEngine.Object[] selection);
    }

    /// <summary>The selected objects.</summary>
    public class RuntimeSelection : IRuntimeSelectionInternal, IEnumerable<UnityEngine.Object>
    {
        private readonly List<UnityEngine.Object> objects = new List<UnityEngine.Object>();

        public GameObject[] gameObjects => objects.OfType<GameObject>().Where(o => o != null).ToArray();

        public bool IsSelected(UnityEngine.Object obj) => obj != null && objects.Contains(obj);

        /// <summary>Selects the objects (none when null).</summary>
        public void Select(UnityEngine.Object activeObject, UnityEngine.Object[] selection)
        {
            objects.Clear();
            if (selection != null)
            {
                objects.AddRange(selection.Where(o => o != null).Distinct());
            }
        }

        /// <summary>The fork's overload that also names the objects to mark as selected before (no selection history here).</summary>
        public void Select(UnityEngine.Object selectedObject, UnityEngine.Object[] objects, GameObject[] markAsPreviouslySelected) => Select(selectedObject, objects);

        public IEnumerator<UnityEngine.Object> GetEnumerator() => objects.Where(o => o != null).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The runtime editor of the scene: one selection and one tool state for the program.</summary>
    public class RTEBase : MonoBehaviour
    {
        private static readonly RuntimeSelection s_Selection = new RuntimeSelection();
        private static readonly RuntimeTools s_Tools = new RuntimeTools();

        /// <summary>Raised when the handles start and stop moving the selected objects.</summary>
        public static event Action OnStartMovingObjects;
        public static event Action OnStopMovingObjects;

        public RuntimeSelection Selection => s_Selection;

        public RuntimeTools Tools => s_Tools;

        public static bool IsSelected(GameObject gameObject) => s_Selection.IsSelected(gameObject);

        public static void Select(UnityEngine.Object activeObject, UnityEngine.Object[] selection = null) => s_Selection.Select(activeObject, selection);

        public static void SetMovementTool(RuntimeTool tool) => s_Tools.Current = tool;
    }

    /// <summary>Marks an object the runtime editor may select and move.</summary>
    public class ExposeToEditor : MonoBehaviour
    {
        /// <summary>Whether the editor adds colliders to the object so it can be picked.</summary>
        public bool AddColliders = true;
    }

    /// <summary>The pointer input that selects objects in the runtime editor (none here).</summary>
    public class RuntimeSelectionInput : MonoBehaviour
    {
        /// <summary>Whether a click on nothing clears the selection (no clicks reach this stand-in).</summary>
        public bool AllowUnselect = true;
    }

    /// <summary>
    /// The layer that draws the handles over the scene (nothing is drawn here). OnInit is raised
    /// when a layer starts.
    /// </summary>
    public class RuntimeGraphicsLayer : MonoBehaviour
    {
        public static event Action OnInit;

        protected virtual void Awake()
        {
            OnInit?.Invoke();
        }
    }
}
