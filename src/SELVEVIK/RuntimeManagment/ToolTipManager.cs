/*
 * Shows one tooltip text that follows the mouse, through a single instance that other code reaches
 * via Instance. Callers set the text, optionally tied to a GameObject. Each frame the tooltip
 * moves to the cursor and clears itself once that object becomes inactive. It is shown only while
 * turned on, holding text and not in AR placement. A scriptable bool drives the on/off state
 * through SetState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.RuntimeManagment
{
    public class ToolTipManager : MonoBehaviour
    {
        [SerializeField]
        private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isTooltipActiveVariable;

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isPlacingAr;
        public TeldazoText TooltipHolder;
        public Color BackgroundColor;
        public Image BackgroundImage;

        public static ToolTipManager Instance;

        public UnityEventBool OnTextChangr;

        bool isOn = true;
        public GameObject MainActiveGO;
        public Canvas _canvasHolder;
        public Canvas CanvasHolder
        {
            get
            {
                if (!_canvasHolder)
                {
                    _canvasHolder = GetComponentInParent<Canvas>();
                }

                return _canvasHolder;
            }
        }
        
        private void Start()
        {
            _isBackgroundImageNull = BackgroundImage == null;
            isTooltipActiveVariable.OnValueChanged += SetState;
            SetState(isTooltipActiveVariable.Value);
        }

        private void OnDestroy()
        {
            isTooltipActiveVariable.OnValueChanged -= SetState;
        }

        void Awake()
        {
            // A second instance logs an error but still replaces Instance, so the last one to wake
            // is the one used.
            if (Instance != null)
            {
                Debug.LogError("Duplicated singleton");
            }

            Instance = this;

            TooltipHolder.text = "";
        }

        private Vector3 pos;

        public void Update()
        {
            if (CanvasHolder.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                transform.position = Input.mousePosition;
            }
            else
            {
                // Other render modes project the cursor through the canvas's worldCamera at its
                // planeDistance.
                pos = Input.mousePosition;
                pos.z = CanvasHolder.planeDistance;
                transform.position = CanvasHolder.worldCamera.ScreenToWorldPoint(pos);
            }

            if (MainActiveGO != null)
            {
                if (MainActiveGO.activeInHierarchy == false)
                {
                    MainActiveGO = null;
                    SetText("", null);
                }
            }

            // Re-evaluated every frame, so this overrides the holder's active state set by Toggle;
            // the background image is switched only by Toggle.
            TooltipHolder.gameObject.SetActive(isOn && TooltipHolder.text != "" && isPlacingAr.Value == false);
        }

        bool _isBackgroundImageNull;

        public void SetText(string t, GameObject activeGO = null)
        {
            // The null check is cached in Start; without a background image SetText does nothing,
            // including not recording the active object.
            if(_isBackgroundImageNull)
                return;
            
            TooltipHolder.text = t;
            TooltipHolder.SetAllDirty();
            OnTextChangr.Invoke(t.Length > 0);
            BackgroundImage.color = (t != "" ? BackgroundColor : new Color(0, 0, 0, 0));
            MainActiveGO = activeGO;
        }

        public void Toggle()
        {
            isOn = !isOn;
            TooltipHolder.gameObject.SetActive(isOn);
            BackgroundImage.gameObject.SetActive(isOn);
        }
        
        public void SetState(bool state)
        {
            // Toggles only when the values differ, which keeps isOn equal to the variable; Start
            // applies the current value once after subscribing.
            if(isOn != state)
                Toggle();
        }
    }
}
