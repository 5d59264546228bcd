/*
 * Holds scene-wide references to panels, menus, procedure UI and runtime transform handles, all
 * reachable through the static instance. On Awake it registers as the single instance, publishes
 * the main canvas transform, sets mainMenu to the PC menu and collects every camera under
 * camerasHolder into a shared list. That list then drives zoom sensitivity updates and the
 * ignore-list registration in AddUIElementToIgnore.
 */
using System.Collections.Generic;
using System.Linq;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK_Battlehub.RTHandles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Managers.Panels;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;

public class SceneRefs : MonoBehaviour
{
    /// <summary>
    /// Set by the first SceneRefs to run Awake and cleared in OnDestroy; it is null before any
    /// Awake runs.
    /// </summary>
    public static SceneRefs instance;

    public Panel PartsCatalogPanel;
    public Panel SubsystemsPanel;

    public GameObject PartsCatalogEditorPrefab;

    public PartsListAndSubsystemsMenu partsListAndSubsystems;

    #region Cameras

    public static Camera MainScene_ARCamera;

    [HideInInspector]
    public GameObject mainMenu;

    public GameObject camerasHolder;
    public GameObject mainMenuPC;
    public GameObject mainMenuMobile;

    #endregion

    public PivotsManager pivotsManager;
    public InventoryListManager inventory;
    public HotSpotsPanel hotSpotsPanel;
    public RuntimeSceneManager runtimeSceneManager;

    public Canvas mainCanvas;
    public Transform floatingPanelsTransform;
    [SerializeField]
    private ScriptableVariable<Transform> mainDigitalTwinUICanvas;

    public CustomInteractionEditor customInteractionEditor;
    public MetaDataViewer MetaDataViewerPrefab;

    [Header("Procedures")]
    public RectTransform mainProcedurePanel;
    public GameObject procedureControls;
    public SidePanelBase procedureUICanvasVR;
    public SidePanelBase stepCanvasVR;
    public Panel upperProcedurePanel;
    public SidePanelBase procedureStepText;
    public GameObject procedureInfoPanel;
    public FrontlineButton procedurePanelOpener;
    public CloudTTSManager cloudTtsManager;
    public GameObject procedureTimelineSlider;
    public GameObject procedureOptionButtonsHolder;
    public TextMeshProUGUI procedureNextText;
    public TextMeshProUGUI procedurePrevText;
    public LayoutElement MediaViewerRectSize;
    public CopyPreferedSize ProcedureTextRectSize;
    public RectTransform StepText;
    public List<Selectable> PressToContinueButtons;

    [Header("Transform Handles")]
    public GameObject TransformHandlesHolder;
    public GameObject TransformHandles;
    public RuntimeSelectionInput rteSelectionInput;
    public PositionHandle rtePositionHandle;
    public RotationHandle rteRotationHandle;
    private RTEBase rteBase;
    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; Unity's null check also starts
    /// a new search once the cached object has been destroyed.
    /// </summary>
    public RTEBase RteBase
    {
        get
        {
            if (rteBase == null)
            {
                rteBase = FindObjectOfType<RTEBase>();
            }
            return rteBase;
        }
    }
    
    public ScriptableVariable<bool> IsPartsMoved;

    #region PC UI
    
    [Header("Virtual Room")]
    public RectTransform VirtualRoomBottomPanelRect;
    
    #endregion

    #region Mobile UI

    [Header("Mobile UI")]
    public MainMenuControl XRMenuHolder;
    
    #endregion
    
    [SerializeField]
    private ScriptableVariable<List<SELVEVIK.RuntimeManagment.camera>> cameras;
    [SerializeField]
    private ScriptableVariable<float> zoomSensitivityScriptableVariable;

    #region Camera UI

    /// <summary>
    /// Adds a UI element to the ignore list of the UI camera
    /// So that when user rotates the object, doesnt effect stuff like text etc
    /// </summary>
    public static void AddUIElementToIgnore(GameObject gameObject, bool includeChildren = false)
    {
        // Calls made before Awake or after OnDestroy return without doing anything.
        if (instance == null)
        {
            return;
        }
        // Calls the static camera.AddUIElementToIgnore once for each collected camera, each time
        // with the same arguments.
        instance.cameras.Value
            .ForEach(camera => SELVEVIK.RuntimeManagment.camera.AddUIElementToIgnore(gameObject, includeChildren));
    }

    #endregion

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate only logs an error; it still runs the rest of Awake, which overwrites
            // the canvas reference and the camera list.
            Debug.LogError("Duplicate singleton");
        }

        if (mainDigitalTwinUICanvas)
        {
            // Skipped when no variable is assigned in the Inspector.
            mainDigitalTwinUICanvas.Value = mainCanvas.transform;
        }
        // mainMenu is assigned the PC menu here; because it is hidden in the Inspector, it cannot
        // be preset there.
        mainMenu = mainMenuPC;
        // Passing true includes cameras on inactive objects, so cameras that are disabled at start
        // still receive the zoom and ignore settings.
        cameras.Value = camerasHolder.GetComponentsInChildren<SELVEVIK.RuntimeManagment.camera>(true).ToList();
    }

    private void Start()
    {
        if (zoomSensitivityScriptableVariable)
        {
            // The current value is applied once; later changes arrive through OnValueChanged until
            // OnDestroy removes the handler.
            SetCamerasZoomSensitivity(zoomSensitivityScriptableVariable.Value);
            zoomSensitivityScriptableVariable.OnValueChanged += SetCamerasZoomSensitivity;
        }
    }

    private void OnDestroy()
    {
        instance = null;
        if (zoomSensitivityScriptableVariable)
        {
            zoomSensitivityScriptableVariable.OnValueChanged -= SetCamerasZoomSensitivity;
        }
    }
    
    private void SetCamerasZoomSensitivity(float zoomSensitivity)
    {
        cameras.Value.ForEach(camera => camera.SetUserSettingsZoomSensitivity(zoomSensitivity));
    }
    
}
