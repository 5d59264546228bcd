using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// This class takes care of controlling the canvas settings. The canvas component will be enabled/disabled so that all the graphics and raycasts on the canvas will also get disabled.
/// The canvas will extend itself so it takes all the screen on all different devices, but the sizes of the
/// sprites are still synced to the canvas (optional)
/// </summary>
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(MaterialUIScaler))]
public class CanvasExtender : MonoBehaviour
{
    public Canvas CanvasRef;

    [SerializeField]
    private ScriptableVariable<float> uiScale;
    
    private UnityEngine.UI.GraphicRaycaster GraphicRaycasterRef;
    
    private MaterialUIScaler materialUIScaler;

    public CanvasScaler canvasScaler;

    void Start()
    {
        // Without a MaterialUIScaler nothing is set up, and CanvasRef and the raycaster stay
        // unresolved.
        if (!TryGetComponent(out materialUIScaler))
        {
            return;
        }
        
        InitializeReferences();
        ConfigureCanvasSize();
    }

    private void InitializeReferences()
    {
        CanvasRef = CanvasRef ? CanvasRef : GetComponent<Canvas>();
        GraphicRaycasterRef = GraphicRaycasterRef ? GraphicRaycasterRef : GetComponent<UnityEngine.UI.GraphicRaycaster>();
        materialUIScaler.scalerMode = MaterialUIScaler.ScalerMode.FollowScale;
        
        TryGetComponent(out canvasScaler);
    }
    
    private void ConfigureCanvasSize()
    {
        if (materialUIScaler == null)
        {
            return;
        }
        if (uiScale == null)
        {
            return;
        }

        // On mobile the MaterialUI scaler is turned off and the Unity CanvasScaler shrinks the
        // canvas to fit the screen. uiScale changes are then not followed.
        if (ApplicationConfig.IsMobile())
        {
            materialUIScaler.enabled = false;
            
            
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
            
            
            return;
        }
        
        materialUIScaler.enabled = true;
        SetCanvasSize(uiScale.Value);
        // The handler is removed again in OnDestroy.
        uiScale.OnValueChanged += SetCanvasSize;
    }

    private void OnDestroy()
    {
        if (uiScale != null)
        {
            uiScale.OnValueChanged -= SetCanvasSize;
        }
    }

    private void SetCanvasSize(float uiScaleModifier)
    {
        // Scale is capped at 1.5, so 2.0 becomes 1.5. There is no lower bound.
        if (uiScaleModifier > 1.5f)
        {
            uiScaleModifier = 1.5f;
        }
        materialUIScaler.scaleModifier = uiScaleModifier;
    }

    public void DisableCanvas()
    {
        SetCanvasState(false);
    }

    public void EnableCanvas()
    {
        SetCanvasState(true);
    }

    public void SetCanvasState(bool state)
    {
        CanvasRef.enabled = state;
        if (GraphicRaycasterRef)
        {
            GraphicRaycasterRef.enabled = state;
        }
    }
}
