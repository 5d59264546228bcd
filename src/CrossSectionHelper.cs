/*
 * Drives a box-shaped cross-section (slicer) tool around one target model. Activate starts the
 * process: switching on is delayed by one frame before SetSlicerOn runs, while switching off runs
 * it at once. SetSlicerOn shows or hides the section box and swaps section materials. On its first
 * switch-on it also binds the model, colours the indicator planes and builds the corner handles. A
 * static stack shared by all helpers links them: switching one on turns the current top off and
 * pushes itself, and switching it off pops and brings back the one beneath.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SELVEVIK;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using Newtonsoft.Json.Linq;
using WorldSpaceTransitions;
using UnityEngine;
using Frontline.ScriptableData.Variables;

public class CrossSectionHelper : MonoBehaviour
{
    public Color xSecClr = new Color(1, 0, 0);
    public Color ySecClr = new Color(0.2f, 1f, 0);
    public Color zSecClr = new Color(0, 0.4627451f, 1);

    public Color wallsColor = new Color(0.717f, 0.673f, 0.673f, 0.1176f);
    public Color wallsHoverColor = new Color(1, 1, 1, 0.208f);

    public bool showCorners = true;
    /// <summary>
    /// Arrow per wall, keyed by the wall object; filled only by InstantiateWallArrows and
    /// repositioned by UpdateWallArrows.
    /// </summary>
    private Dictionary<GameObject, GameObject> wallArrows = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Display corners keyed by their direction vector of ±1 components, for example (1,-1,1);
    /// filled once by InstantiateBoxCorners.
    /// </summary>
    private Dictionary<Vector3, GameObject> boxCorners = new Dictionary<Vector3, GameObject>();
    /// <summary>
    /// Maps each hidden twin corner, parented to the section box, to the visible corner that copies
    /// its pose every frame in UpdateBoxCorners.
    /// </summary>
    private Dictionary<GameObject, GameObject> dummyCornersToDisplayCorners = new Dictionary<GameObject, GameObject>();

    public GameObject targetModel;

    private bool autoDisableCameraMove = true;

    /// <summary>
    /// The lambda passes each value this condition produces to every main UI's setSlicerState;
    /// SetTargetModel feeds this helper's input to it.
    /// </summary>
    public MultiCondition showSlicer = new MultiCondition(true, false, val =>
                {
                    SingletonMonoBehavior<SubSystemsManager>.Instance.mainUIs.ForEach(mainUI => mainUI.setSlicerState(val));
                });

    public SectionSetup crossSection;

    public List<GameObject> interactableWalls;
    public List<GameObject> crossSectionIndicatorsX;
    public List<GameObject> crossSectionIndicatorsY;
    public List<GameObject> crossSectionIndicatorsZ;

    public UnityEventBool CrossSectionDragEvent;
    public UnityEventBool CrossSectionEnabledChange;
    public UnityEventBool CrossSectionActivatedChange;
    [SerializeField] private ScriptableVariable<bool> isSlicerOn;
    [SerializeField] private ScriptableVariable<bool> isXrayOn;

    public GameObject wallArrowPrefab;
    public GameObject boxCornerPrefab;
    public bool activated = false;
    public bool activateOnStart;

    public GameObject targetPos;

    /// <summary>
    /// Cleared after the first switch-on so model binding, colouring and corner creation happen
    /// only once; a second InstantiateBoxCorners would throw on the duplicate direction keys.
    /// </summary>
    private bool firstActivate = true;

    public static CrossSectionHelper instance = null;

    SceneRoot sceneRoot;
    public bool interactable = true;

    /// <summary>
    /// Shared by all helpers: the top is the one most recently switched on with updateActive, and
    /// each one beneath was switched off when the next was pushed.
    /// </summary>
    private static Stack<CrossSectionHelper> activatedCSs = new Stack<CrossSectionHelper>();

    public bool isDragging { get; private set; }
    /// <summary>
    /// Setting goes through Activate(value), so it notifies listeners and takes part in the stack;
    /// switching on takes effect one frame later.
    /// </summary>
    public bool Activated { get { return activated; } set { Activate(value); } }

    private GameObject corners;

    public bool showSections;
    private bool wasXrayed;

    private void Awake()
    {
        // The first instance becomes the static reference; later ones log an error but still run
        // with their own state.
        if (instance == null)
        {
            instance = this;
        }
        else Debug.LogError("Duplicate singletons");

        if (ApplicationConfig.AllSceneRoots.Count > 0)
        {
            sceneRoot = ApplicationConfig.AllSceneRoots[0];
        }
        else
        {
            sceneRoot = FindObjectOfType<SceneRoot>();
        }

        if (sceneRoot)
        {
            transform.SetParent(sceneRoot.transform);
        }

        // The section box takes its transparency from showSections here and stays hidden until
        // SetSlicerOn enables it.
        crossSection.makeTransparent = !showSections;

        crossSection.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Falls back to the scene's main model only when none was assigned in the inspector.
        if(!targetModel && SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainModel)
        {
            Debug.Log("Using model from UIData for crossSection");
            targetModel = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainModel;
        }

        SetTargetModel(targetModel);

        UpdateSectionsState();

        // Reset before subscribing, so this assignment does not reach Activate through the handler
        // added next.
        isSlicerOn.Value = false;
        // From here on, any change to the shared flag runs Activate(value, true, true), the same
        // path as the Activated setter.
        isSlicerOn.OnValueChanged += Activate;
    }

    private void OnDestroy()
    {
        isSlicerOn.OnValueChanged -= Activate;
    }

    public void SetTargetModel(GameObject targetModel)
    {
        this.targetModel = targetModel;
        // With no model the helper disables its own GameObject and reports the slicer as
        // unavailable through showSlicer.
        if (this.targetModel == null)
        {
            Debug.Log("Target model not set. Disabling CrossSectionHelper");
            gameObject.SetActive(false);
            showSlicer?.setCondition(this, false);
            return;
        }

        // The slicer is offered only when a digital twin procedure exists and its AllowUseSlicer
        // check passes.
        bool enableSlicer = ApplicationConfig.DigitalTwinProcedure != null && ApplicationConfig.DigitalTwinProcedure.AllowUseSlicer();

        // Applied one frame later; the activateOnStart switch-on below does not wait for it.
        Functions.instance.CallInXFrames(() =>
        {
            showSlicer?.setCondition(this, enableSlicer);

        },1);

        if (activateOnStart)
        {
            Activated = true;


        }

        SetInteractable(interactable);
    }

    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;

        foreach (GameObject wall in interactableWalls)
        {
            if (wall != null && wall.gameObject != null) wall.gameObject.SetActive(interactable);
        }

        updateCornersState();
    }

    void Activate(bool value)
    {

        Activate(value, true, true);
    }

    /// <summary>
    /// A null targetModel aborts with an error and forces activated back to false. Switching on
    /// first remembers the X-ray state and clears part selection and X-ray, then waits one frame
    /// before calling SetSlicerOn.
    /// </summary>
    void Activate(bool value, bool updateActive = true, bool notify = false)
    {

        if (targetModel != null)
        {
            if (value)
            {
                wasXrayed = isXrayOn.Value;
                ShowInPartsListManager.instance.UnselectAllParts();
                ShowInPartsListManager.instance.UnxrayAllParts();
                Functions.instance.CallInXFrames(() =>
                {
                    SetSlicerOn(true, updateActive, notify);
                }, 1);

            }
            else
            {
                SetSlicerOn(false, updateActive, notify);
                // Only when X-ray was on at switch-on, UnxrayAllParts is called once more a frame
                // after switching off.
                if(wasXrayed)
                Functions.instance.CallInXFrames(() =>
                {
                    ShowInPartsListManager.instance.UnxrayAllParts();
                }, 1);
            }
        }
        else
        {
            Debug.LogError("You must first set targetModel to start cross section tool");
            activated = false;
        }
    }

    public void SetSlicerVariableState(bool state)
    {
        isSlicerOn.Value = state;
    }

    /// <summary>
    /// Events, material swaps and stack changes happen only when the value differs from the
    /// previous activated state; box visibility and corner state are reapplied on every call.
    /// </summary>
    private void SetSlicerOn(bool value, bool updateActive, bool notify)
    {
        bool isOnOriginalValue = activated;
        activated = value;
        // Keeps the shared flag in step without raising OnValueChanged, which would call Activate
        // again.
        isSlicerOn.SetWithoutNotify(value);
        if (value != isOnOriginalValue)
        {
            // Fires on every real change; the global slicer events below fire only when notify is
            // set, as it is from toggle, the Activated setter and the shared flag.
            CrossSectionActivatedChange.Invoke(value);
            if (notify)
            {
                if (value)
                {
                    Events.AllEvents.ForEach(events =>
                    {
                        events.SlicerEvents.OnSlicerActivate?.Invoke();
                    });
                }
                else
                {
                    Events.AllEvents.ForEach(events =>
                    {
                        events.SlicerEvents.OnSlicerDeactivate?.Invoke();
                    });
                }

            }

            if (value)
            {
                MakeSureSlicerNotCulled();
            }

            if (updateActive)
            {
                if (value)
                {
                    // The previous top is switched off with updateActive false, so it stays on the
                    // stack and can be brought back later.
                    if (activatedCSs.Count > 0)
                    {
                        activatedCSs.Peek().Activate(false, false);
                    }
                    activatedCSs.Push(this);
                }
            }

        }

        // Runs even when nothing changed, so the box always matches activated after this call.
        crossSection.gameObject.SetActive(activated);

        if (activated && firstActivate)
        {
            crossSection.SetModel(targetModel);

            crossSection.CheckShaders();
            applySectionMaterials();

            if (showCorners)
            {
                InstantiateBoxCorners();
            }

            if (targetPos != null)
            {
                crossSection.transform.position = targetPos.transform.position;
                crossSection.transform.rotation = targetPos.transform.rotation;

                // The marker's world scale becomes the box's local scale; the marker is then
                // hidden because the box now stands in its place.
                crossSection.transform.localScale = targetPos.transform.lossyScale;

                targetPos.SetActive(false);
            }

            firstActivate = false;
        }

        if (value != isOnOriginalValue)
        {
            if (activated)
            {
                setCrossSectionMaterials(true);
            }
            else
            {
                setCrossSectionMaterials(false);
            }

            // Removes the top entry, then brings back the new top with updateActive false so it is
            // not pushed a second time.
            if (updateActive && !value)
            {
                activatedCSs.Pop();
                if (activatedCSs.Count > 0)
                {
                    activatedCSs.Peek().Activate(true, false);
                }
            }
        }

        updateCornersState();
    }

    private void MakeSureSlicerNotCulled()
    {
        if (RuntimeSceneManager.Instance != null && RuntimeSceneManager.Instance.MainCamera != null && RuntimeSceneManager.Instance.MainCamera.MainCamera != null)
        {
            // Adds the Slicer layer to the main camera's culling mask so objects on that layer
            // render once the slicer is on.
            int newLayerMask = LayersManager.AddToLayerMask(RuntimeSceneManager.Instance.MainCamera.MainCamera.cullingMask, LayersManager.Layer.Slicer);
            RuntimeSceneManager.Instance.MainCamera.MainCamera.cullingMask = newLayerMask;
        }
    }

    /// <summary>
    /// Creates one arrow per wall, parented to this helper and facing along the wall's forward
    /// axis; a wall listed twice would throw on Add.
    /// </summary>
    private void InstantiateWallArrows()
    {
        foreach (GameObject wall in interactableWalls)
        {
            GameObject wallArrow = GameObject.Instantiate(wallArrowPrefab);
            wallArrow.transform.parent = transform;
            wallArrows.Add(wall, wallArrow);
            wallArrow.transform.forward = wall.transform.forward;
            wallArrow.SetActive(true);
        }
    }

    public void SetShowSections(bool show)
    {
        showSections = show;
        UpdateSectionsState();
    }

    /// <summary>
    /// Builds eight display corners under a "corners" child of this helper and eight hidden twins
    /// under the section box. For x=1, y=0, z=1 the direction is (1,-1,1) and the local position is
    /// (0.5,-0.5,0.5), a corner of the unit box. Display corners are scaled by direction times half
    /// the model's bounds diagonal. A model with a 2-unit diagonal gives a scale of (1,-1,1),
    /// mirrored on each negative axis, while the twins keep scale ±1 and only supply their pose.
    /// </summary>
    private void InstantiateBoxCorners()
    {
        float maxScale = Functions.GetObjectFullSize(targetModel.transform).size.magnitude;
        float relativeSize = 0.5f;
        corners = new GameObject("corners");
        corners.transform.SetParent(transform, false);
        corners.transform.localPosition = Vector3.zero;

        GameObject dummyCorners = new GameObject("dummyCorners");
        dummyCorners.transform.SetParent(crossSection.transform, false);
        dummyCorners.transform.localPosition = Vector3.zero;


        if (boxCornerPrefab)
        {
            for (int x = 0; x <= 1; x++)
            {
                for (int y = 0; y <= 1; y++)
                {
                    for (int z = 0; z <= 1; z++)
                    {

                        Vector3 direction = new Vector3(x * 2 - 1, y * 2 - 1, z * 2 - 1);
                        GameObject boxCorner = GameObject.Instantiate(boxCornerPrefab);
                        boxCorner.transform.SetParent(corners.transform, false);
                        boxCorner.transform.localPosition = direction / 2;
                        boxCorner.transform.localScale = direction * (relativeSize * maxScale);
                        boxCorners.Add(direction, boxCorner);
                        boxCorner.SetActive(true);

                        GameObject dummyCorner = GameObject.Instantiate(boxCornerPrefab);
                        dummyCorner.transform.SetParent(dummyCorners.transform, false);
                        dummyCorner.transform.localPosition = direction / 2;
                        dummyCorner.transform.localScale = direction;

                        dummyCorner.SetActive(false);

                        dummyCornersToDisplayCorners.Add(dummyCorner, boxCorner);
                    }
                }
            }
        }

        // Corners start hidden; updateCornersState at the end of SetSlicerOn shows them when the
        // slicer is on and interactable.
        toggleCorners(false);
    }

    private void UpdateWallArrows()
    {
        foreach (var pair in wallArrows)
        {
            pair.Value.transform.position = pair.Key.transform.position;
        }
    }

    private void UpdateBoxCorners()
    {
        foreach (var pair in dummyCornersToDisplayCorners)
        {
            // Copies position and rotation but not scale, so visible corners follow the box as it
            // moves or resizes while keeping their model-based size.
            pair.Value.transform.position = pair.Key.transform.position;
            pair.Value.transform.rotation = pair.Key.transform.rotation;
        }
    }

    /// <summary>
    /// Section materials are created only when the section box lists shader substitutes; switching
    /// off always restores the original materials.
    /// </summary>
    void setCrossSectionMaterials(bool state)
    {
        if (state)
        {
            if (crossSection.shaderSubstitutes.Count > 0)
            {
                crossSection.CreateSectionMaterials();
            }
        }
        else
        {
            crossSection.RestoreOrigMaterials();
        }
    }

    /// <summary>
    /// With autoDisableCameraMove set, the active camera is frozen while dragging and freed again
    /// when state turns false.
    /// </summary>
    public void OnCrossSectionDrag(bool state)
    {
        isDragging = state;
        CrossSectionDragEvent?.Invoke(state);

        if (autoDisableCameraMove)
        {
            RuntimeSceneManager.Instance.ActiveCamera.SetCanMove(!state);
        }
    }

    public void toggle()
    {
        Activate(!Activated, true, true);
    }

    private void UpdateSectionsState()
    {
        // Union also drops duplicates, so an object listed under two axes is toggled once.
        foreach (var obj in crossSectionIndicatorsX.Union(crossSectionIndicatorsY.Union(crossSectionIndicatorsZ)))
        {
            obj.SetActive(showSections);
        }
    }

    /// <summary>
    /// Corners show only while the slicer is on and interactable; toggleCorners does nothing before
    /// the corners object exists.
    /// </summary>
    private void updateCornersState()
    {
        toggleCorners(activated && interactable);
    }

    private void toggleCorners(bool state)
    {
        corners?.gameObject.SetActive(state);
    }

    /// <summary>
    /// Reading mr.material gives each renderer its own material instance, so these colours do not
    /// touch shared assets. Walls also move to the transparent render queue (3000) so they draw
    /// after opaque geometry, and their hover colour is set.
    /// </summary>
    private void applySectionMaterials()
    {
        foreach (var obj in crossSectionIndicatorsX)
        {
            if (obj.TryGetComponent(out MeshRenderer mr))
            {
                mr.material.SetColor("_Color", xSecClr);
            }
        }

        foreach (var obj in crossSectionIndicatorsY)
        {
            if (obj.TryGetComponent(out MeshRenderer mr))
            {
                mr.material.SetColor("_Color", ySecClr);
            }
        }

        foreach (var obj in crossSectionIndicatorsZ)
        {
            if (obj.TryGetComponent(out MeshRenderer mr))
            {
                mr.material.SetColor("_Color", zSecClr);
            }
        }

        foreach (var obj in interactableWalls)
        {
            if (obj.TryGetComponent(out MeshRenderer mr))
            {
                mr.material.SetColor("_Color", wallsColor);
                mr.material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
            }

            if (obj.TryGetComponent(out PlaneHover hover))
            {
                hover.hovercolor = wallsHoverColor;
            }
        }
    }
    /// <summary>
    /// Tracking runs under the same condition that shows the corners, plus showCorners, since
    /// corners are only built when it is set.
    /// </summary>
    void Update()
    {
        if (showCorners && activated && interactable)
            UpdateBoxCorners();
    }
}
