/*
 * Runs a single help panel whose visibility follows the isHelpPanelOpen variable: closing by
 * button or Escape sets it false, and its change handler deactivates the object. Each time the
 * panel is enabled, buttons are shown or hidden by their conditions, each button's toggle drives
 * its own panel, and the first qualifying pair is switched on. The mobile or desktop layout is set
 * once in Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class DigitalTwinHelpPanelViewer : MonoBehaviour
{
    [Header("Buttons and Panels")]
    [SerializeField] private List<ButtonPanelPair> otherButtonPanelPairs;

    [Header("Other")]
    [SerializeField] private FrontlineButton closePanelButton;
    [SerializeField] private ContentSizeFitter contentSizeFitter;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isHelpPanelOpen;

    public Action OnClose;

    private Dictionary<FrontlineButton, GameObject> buttonToPanel;
    
    /// <summary>
    /// Only the first instance survives, and later ones destroy their GameObject in Awake.
    /// </summary>
    private static DigitalTwinHelpPanelViewer instance;

    [Serializable]
    public struct ButtonPanelPair
    {
        public FrontlineButton button;
        public GameObject panel;
        public List<ScriptableVariable<bool>> conditions;

        public bool ConditionsMet()
        {
            // Empty conditions mean always shown; otherwise any one true condition is enough, so
            // [false, true] passes.
            if (conditions.Count <= 0)
            {
                return true;
            }

            return conditions.Any(condition => condition.Value);
        }
    }
    
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        
        ToggleMobileView();
        
        closePanelButton.clicked += OnCloseButtonClicked;
        isHelpPanelOpen.OnValueChanged += TogglePanelVisibility;
        
        // Starts hidden; the panel opens when isHelpPanelOpen is set true.
        TogglePanelVisibility(false);
    }

    private void OnEnable()
    {
        InitializeButtonToPanel();
        SetInitialActivePanelAndButton();
    }

    private void OnDestroy()
    {
        // A duplicate destroyed in Awake reaches here too. The check leaves the surviving instance
        // registered, and removing a handler that was never added does nothing.
        if (instance == this)
        {
            instance = null;
        }
        isHelpPanelOpen.OnValueChanged -= TogglePanelVisibility;
    }

    private void TogglePanelVisibility(bool state) =>
        gameObject.SetActive(state);

    private void InitializeButtonToPanel()
    {
        buttonToPanel = new Dictionary<FrontlineButton, GameObject>();
        foreach (ButtonPanelPair pair in otherButtonPanelPairs)
        {
            buttonToPanel[pair.button] = pair.panel;
            // The lambda captures this iteration's pair, so each button toggles only its own
            // panel.
            pair.button.onValueChanged += (value) => pair.panel.SetActive(value);
        }
    }

    private void Update()
    {
        if (HotkeyManager.IsKeyDown(HotKey.Escape))
        {
            OnCloseButtonClicked();   
        }

        if (!ApplicationConfig.IsMobile())
            return;

        // On mobile, a second Escape check through IsKey also closes the panel.
        if (HotkeyManager.IsKey(HotKey.Escape))
        {
            OnCloseButtonClicked();
        }
    }

    private void SetInitialActivePanelAndButton()
    {
        foreach (var pair in otherButtonPanelPairs)
        {
            pair.button.gameObject.SetActive(pair.ConditionsMet());
        }
        
        // First throws when no pair qualifies, so at least one pair must have no conditions or a
        // true one.
        var firstActive = otherButtonPanelPairs.First(pair => pair.ConditionsMet());
        
        firstActive.button.isOn = true;
        firstActive.panel.SetActive(true);
    }

    private void OnCloseButtonClicked()
    {
        // Listeners run before the variable change deactivates the panel.
        OnClose?.Invoke();
        isHelpPanelOpen.Value = false;
    }

    private void ToggleMobileView()
    {
        // On mobile the panel drops corner rounding and fits its height to content with free
        // width. On desktop it gets medium corners and fits its width instead. Both casts require
        // the FrontlineImage here to be a FrontlineCustomImage.
        if (ApplicationConfig.IsMobile())
        {
            Functions.ExpandRectTransform(GetComponent<RectTransform>(), false);
            ((FrontlineCustomImage) GetComponent<FrontlineImage>()).Radius = UIRadiuses.Type.None;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
        else
        {
            ((FrontlineCustomImage) GetComponent<FrontlineImage>()).Radius = UIRadiuses.Type.Medium;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
    }
}
