/*
 * Switches the runtime editor's transform tool and the handles panel. Hotkeys and outside calls
 * write an int into the currentTool scriptable variable. Its change handler casts that int to
 * RuntimeTool and applies it to the RTEBase found in the scene. Before a tool change or pivot
 * toggle, the handles camera is set up once to follow the main camera. The support flags are all
 * enabled at Awake and gate the hotkeys in Update.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK_Battlehub.RTHandles;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SetHandlesMode : MonoBehaviour
{
    public static SetHandlesMode instance;
    
    [SerializeField] private GameObject transformHandles;
    [SerializeField] private RuntimeSceneComponent runtimeSceneComponent;

    [SerializeField] private ScriptableVariable<bool> supportNoTool;
    [SerializeField] private ScriptableVariable<bool> supportMoveTool;
    [SerializeField] private ScriptableVariable<bool> supportRotateTool;
    [SerializeField] private ScriptableVariable<bool> supportExtractMode;
    
    [SerializeField] private ScriptableVariable<int> currentTool;

    private RTEBase rteBase;
    /// <summary>
    /// The scene is searched at most once. If that search finds nothing, later reads return null
    /// without searching again.
    /// </summary>
    public RTEBase RteBase
    {
        get
        {
            if (!rteBase && !searched)
            {
                rteBase = FindObjectOfType<RTEBase>();
                searched = true;
            }

            return rteBase;
        }
    }

    private bool searched;
    [SerializeField] private Toggle handToggle;
    public bool transformHandlesAlwaysOn = false;
    
    /// <summary>
    /// Set only after this class has added AttachToObject to the handles camera.
    /// </summary>
    public bool WasCameraSet = false;
    void Awake()
    {
        // A duplicate logs an error but still resets the support flags and listens to currentTool.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Duplicate singleton");
        }

        // All four tool flags are switched on whenever an instance wakes, overwriting any value
        // the shared assets held.
        supportNoTool.Value = true;
        supportMoveTool.Value = true;
        supportRotateTool.Value = true;
        supportExtractMode.Value = true;
        
        currentTool.OnValueChanged += SetControlState;
    }

    private void OnDestroy()
    {
        currentTool.OnValueChanged -= SetControlState;
    }

    void Start()
    {
        // The handles camera is set up again when the graphics layer initializes, in case it did
        // not exist yet.
        RuntimeGraphicsLayer.OnInit += () => SetHandleCamera();
    }

    private void Update()
    {
        // Only one tool is chosen per frame, in this order. For example, pressing NoTool and
        // MoveTool together selects 0.
        if (supportNoTool.Value && HotkeyManager.IsKeyDown(HotKey.NoTool))
        {
            currentTool.Value = 0;
            return;
        }
        if (supportMoveTool.Value && HotkeyManager.IsKeyDown(HotKey.MoveTool))
        {
            currentTool.Value = 1;
            return;
        }
        if (supportRotateTool.Value && HotkeyManager.IsKeyDown(HotKey.RotateTool))
        {
            currentTool.Value = 2;
        }
    }

    public void SetControlState(int id)
    {
        SetHandleCamera();
        if (RteBase != null)
        {
            // The int is cast straight to RuntimeTool, so the values 0, 1 and 2 written in Update
            // must match that enum's values.
            RteBase.Tools.Current = (RuntimeTool)id;
        }
    }

    public void OnHandlesState(bool isOpen)
    {
        // With transformHandlesAlwaysOn set, the panel is left as it is and only the deselect
        // below applies.
        if (!transformHandlesAlwaysOn)
        {
            transformHandles.SetActive(isOpen);
        }
        
        if (!isOpen && runtimeSceneComponent != null)
        {
            runtimeSceneComponent.DeSelect();
        }
    }

    public void SetPivotCenter()
    {
        SetHandleCamera();
        // Toggles the pivot mode: Center becomes Pivot, and any other mode becomes Center.
        RteBase.Tools.PivotMode = RteBase.Tools.PivotMode == RuntimePivotMode.Center ? RuntimePivotMode.Pivot : RuntimePivotMode.Center ;
    }

    void SetHandleCamera()
    {
        if (WasCameraSet)
            return;
        
        // Found by object name. If the object is absent, or already has AttachToObject,
        // WasCameraSet stays false and the search repeats on the next call.
        GameObject handleCam = GameObject.Find("GraphicsLayerCameraRuntime");
        if (handleCam)
        {
            // Removing its tag means Camera.main, which looks for the MainCamera tag, no longer
            // returns this camera.
            handleCam.tag = "Untagged";
            if (!handleCam.GetComponent<AttachToObject>())
            {
                // Follows the main camera's position and rotation on all three axes, looking up
                // the main camera again each time.
                AttachToObject attachToObject = handleCam.AddComponent<AttachToObject>();
                attachToObject.IsAttach = true;
                attachToObject.ForceAttachToMainCamera = true;
                attachToObject.ReSearchMainCameraEachTime = true;
                attachToObject.AttachPos = true;
                attachToObject.AttachRot = true;
                attachToObject.XEnable = true;
                attachToObject.YEnable = true;
                attachToObject.ZEnable = true;
                // Unparenting leaves the follow component as the only thing that moves it.
                handleCam.transform.parent = null;
                WasCameraSet = true;
            }
        }
    }

    public void ResetControls()
    {
        // Without a hand toggle, no reset happens at all.
        if (handToggle != null)
        {
            handToggle.isOn = true; // Sets the selected tool to the hand (NoTool)

            if (RteBase != null)
            {
                RteBase.Tools.Current = RuntimeTool.None; // Set handles using no tool. Changing toggle.isOn doesn't do this for some reason

                if (runtimeSceneComponent != null)
                {
                    runtimeSceneComponent.DeSelect(); // Unselects the object
                }
            }
        }
    }

}
