/*
 * Coordinates a mode in which model parts can be dragged, rotated, slid and later put back. A
 * shared boolean variable switches the mode through SetExtractToolsState, which walks the main
 * model's hierarchy to enable or disable each ExtractTool and InteractableObject, and turns the
 * global object controllers the opposite way. Every tool touched by activation or by a runtime
 * handle drag is recorded in a static set, and the reset methods use that set to decide which
 * parts to return. ActiveDragPart is the part that ManipulateExtractedObject moves, and
 * ActiveResetablePart is the part that ResetActiveExtractTool returns.
 */
using SELVEVIK.Static;
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using SELVEVIK_Battlehub.RTHandles;

namespace SELVEVIK.RuntimeManagment.Extract
{
    public class ExtractManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the last instance to run Awake; a second instance logs an error but still replaces
        /// the first.
        /// </summary>
        public static ExtractManager Instance;

        /// <summary>
        /// Raised by the full reset with a copy of the moved set, taken before the set is cleared,
        /// so listeners still see which tools were reset.
        /// </summary>
        public static event Action<HashSet<ExtractTool>> OnResetAllGlobal;

        /// <summary>
        /// Drives SetExtractToolsState through OnValueChanged; subscribed in Awake and removed in
        /// OnDestroy.
        /// </summary>
        [SerializeField] private ScriptableVariable<bool> isExtractOn;

        public float ReturnPartTime = 0.2f;

        public ExtractTool ActiveDragPart;
        public ExtractTool ActiveResetablePart;

        public Color HighlightColor,
            ActiveColor;

        /// <summary>
        /// Mirrors the last state passed to SetExtractToolsState, and Update reads it to keep
        /// object controllers off while the mode is on.
        /// </summary>
        public bool IsExtractEnabled;

        /// <summary>
        /// Static, so it is shared by every instance; filled by ExtractToolMoved and emptied only
        /// by the reset methods.
        /// </summary>
        static HashSet<ExtractTool> MovedExtractTools = new HashSet<ExtractTool>();
        /// <summary>
        /// Caches each selection object's InteractableObject so repeated drags skip GetComponent;
        /// only non-null results are stored.
        /// </summary>
        private Dictionary<object, InteractableObject> rteInteractables = new Dictionary<object, InteractableObject>();

        public static void ExtractToolMoved(ExtractTool obj)
        {
            MovedExtractTools.Add(obj);
        }

        public EventSystem eventSystem;

        void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("Duplicated singleton");
            }

            Instance = this;

            isExtractOn.OnValueChanged += SetExtractToolsState;
        }

        void OnDestroy()
        {
            isExtractOn.OnValueChanged -= SetExtractToolsState;
        }

        /// <summary>
        /// Checks every frame and switches the controllers off again whenever they are found on
        /// while the mode is enabled.
        /// </summary>
        void Update()
        {
            if (!IsExtractEnabled)
                return;

            if(global::ObjectsController.AllControllersState)
                global::ObjectsController.SetAllControllers?.Invoke(false);    // turn off all object controllers
        }

        private void Start()
        {

            // The position and rotation handles both report drag start and drop, but only a drag
            // start does any work in OnPartRTEDrag.
            SceneRefs.instance.rtePositionHandle.ActualBeginDrag.AddListener(() => OnPartRTEDrag(true));
            SceneRefs.instance.rtePositionHandle.Drop.AddListener((p) => OnPartRTEDrag(false));
            SceneRefs.instance.rteRotationHandle.ActualBeginDrag.AddListener(() => OnPartRTEDrag(true));
            SceneRefs.instance.rteRotationHandle.Drop.AddListener((p) => OnPartRTEDrag(false));

            // The colors keep their inspector values unless the UI data manager exists and holds
            // UI data.
            if (SingletonMonoBehavior<UIDataUIManager>.HasInstance && SingletonMonoBehavior<UIDataUIManager>.Instance.UIData != null)
            {
                ActiveColor = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneHighlightColorz.ActiveColor;
                HighlightColor = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneHighlightColorz
                    .HighlightColor;
            }
        }

        /// <summary>
        /// On drag start, marks as moved the tool returned by AddExtractToolIfNeeded on the group
        /// parent of each selected part that can be extracted.
        /// </summary>
        void OnPartRTEDrag(bool isStart)
        {
            if (isStart)
            {
                foreach (var item in SceneRefs.instance.RteBase.Selection)
                {
                    InteractableObject io = null;
                    if (rteInteractables.ContainsKey(item))
                        io = rteInteractables[item];
                    else
                    {
                        // Selection entries that are not GameObjects, or that lack the component,
                        // are not cached, so they are looked up again on every drag.
                        if (item is GameObject g)
                        {
                            io = g.GetComponent<InteractableObject>();
                            if (io != null)
                                rteInteractables[item] = io;
                        }
                    }
                    if (io != null && io.CanExtract)
                        ExtractToolMoved(io.GetMyGroupParent().AddExtractToolIfNeeded(false, false));
                }
            }
        }

        private bool CanResetPart(ExtractTool extractTool)
        {
            return extractTool != null && extractTool.IsResetable;
        }


        /// <summary>
        /// Records the tool as moved even when it is already active or null; the full reset skips
        /// null entries.
        /// </summary>
        public void ActivateExtractTool(ExtractTool newExtractTool)
        {
            ExtractToolMoved(newExtractTool);
            if (newExtractTool == ActiveDragPart)
            {
                return;
            }

            // The previous part is deactivated before the switch; with a null argument it is
            // deactivated and ActiveDragPart is left as it was.
            ActiveDragPart?.DeactivatePart(true);
            newExtractTool?.SetSyncRepeatState(true);

            // A resettable tool also becomes ActiveResetablePart, while any other tool only
            // replaces ActiveDragPart, so ActiveResetablePart keeps the last resettable tool.
            if (CanResetPart(newExtractTool))
            {
                ActiveDragPart = newExtractTool;
                ActiveResetablePart = newExtractTool;
                return;
            }

            if (newExtractTool != null)
            {
                ActiveDragPart = newExtractTool;
                return;
            }

        }


        /// <summary>
        /// Walks the tree depth first and passes the possibly narrowed state down, so once a node
        /// resolves to false its whole subtree receives false.
        /// </summary>
        void SetExtractToolsStateRecursive(bool state, Transform transform)
        {
            var extractTool = transform.gameObject.GetComponent<ExtractTool>();
            var io = transform.gameObject.GetComponent<InteractableObject>();

            // When enabling, a part whose catalog entry is Hidden is turned off, while CAD lists,
            // a missing collection, key or entry leave it on. Example: state true, not CAD, entry
            // visibility Hidden gives false for this node and its subtree.
            if (state && io != null)
            {
                string gameobjGUID = io.ObjectData.GameobjectGUID;
                state = (!PartsCatalogLists.IsCADList && PartsCatalogLists.DataCollection != null &&
                    PartsCatalogLists.DataCollection.ContainsKey(gameobjGUID) ?
                    PartsCatalogLists.DataCollection[gameobjGUID]?.ViewData.Visibility != PartsCatalogViewData.VisibilityType.Hidden : true) && state;
            }
            if (io != null)
                io.CanExtract = state;
            if (extractTool != null)
                extractTool.SetExtractState(state);

            foreach (Transform child in transform)
            {
                SetExtractToolsStateRecursive(state, child);
            }
        }

        public void SetExtractToolsState(bool state)
        {
            IsExtractEnabled = state;
            SetExtractToolsStateRecursive(state, SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel.transform); //Find all extract tool in the scene and enable/disabling them
            global::ObjectsController.SetAllControllers?.Invoke(!state);    // turn off/on all object controllers

            // Turning the mode off clears the highlight and the drag target but leaves moved parts
            // where they are.
            if (state == false)
            {
                ResetActiveDragPart();
            }

            // Asks every skinned mesh renderer tracked by the zero-state managers to run
            // OnSkinnedMeshBake, if a component on it handles that message.
            foreach (var zsm in ZeroStateManager.allSceneZeroStateManager)
            {
                foreach (var d in zsm.skinnedMeshRenderersDT)
                {
                    d.SendMessage("OnSkinnedMeshBake", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Passes true, the same flag the location-only reset uses, and removes only this tool from
        /// the moved set.
        /// </summary>
        public void ResetActiveExtractTool()
        {
            if (ActiveResetablePart == null)
            {
                return;
            }
            ActiveResetablePart.Reset(true);
            if (MovedExtractTools.Contains(ActiveResetablePart))
                MovedExtractTools.Remove(ActiveResetablePart);
        }


        public void ResetAllExtractToolsLocations()
        {
            ResetAllExtractTools(true);
        }

        public void ResetAllExtractTools()
        {
            ResetAllExtractTools(false);
        }

        /// <summary>
        /// Resets each moved tool instantly with a time of zero, clears the set, notifies listeners
        /// with the copy made first, and then clears the active drag part.
        /// </summary>
        void ResetAllExtractTools(bool OnlyResetLocation)
        {
            HashSet<ExtractTool> CopyMovedExtractTools = new HashSet<ExtractTool>(MovedExtractTools);

            foreach (var item in MovedExtractTools)
            {
                if (item == null)
                    continue;
                item.Reset(OnlyResetLocation, customTime: 0.0f);
            }
            MovedExtractTools.Clear();
            OnResetAllGlobal?.Invoke(CopyMovedExtractTools);
            ResetActiveDragPart();
        }

        void ResetActiveDragPart()
        {
            if (ActiveDragPart == null)
            {
                return;
            }
            HighlightManager.Instance.UnHighlightObject(ActiveDragPart.gameObject, false);
            ActiveDragPart = null;
        }

        public ManipulateObjectParams ManipulateObjectParams;

        /// <summary>
        /// When horizontal input dominates, the part rotates about AxisUP around the pivot;
        /// otherwise it slides along AxisUP. Example: x=2, y=1 rotates by -manipulateSpeedX*2
        /// degrees, and x=0.5, y=-1 moves it back along the axis unless that is blocked.
        /// </summary>
        public void ManipulateExtractedObject(float x, float y)
        {
            if (ActiveDragPart == null || !ActiveDragPart.isInUse)
            {
                return;
            }

            if ((Mathf.Abs(x) > Mathf.Abs(y)))
            {
                if (!ActiveDragPart.isRotatable)
                    return;
                ActiveDragPart.gameObject.transform.RotateAround(
                    ManipulateObjectParams.ActiveDragPartPivot,
                    ManipulateObjectParams.AxisUP, -ManipulateObjectParams.manipulateSpeedX *
                                                   x);
            }
            else
            {
                // Negative movement is refused while AxisUP's length is below stoppingDistance,
                // and positive movement is always allowed; the step uses the normalized axis, so
                // its length matters only for this check.
                if (ManipulateObjectParams.AxisUP.magnitude < ManipulateObjectParams.stoppingDistance &&
                    y < 0)
                    return;

                ActiveDragPart.gameObject.transform.position +=
                    ManipulateObjectParams.AxisUP.normalized *
                    ManipulateObjectParams.manipulateSpeedY * y;
            }
        }
    }
}
