/*
 * Keeps one settings controller alive across scenes. The first instance's Awake creates and
 * initializes the quality handler, subscribes to the scriptable settings variables, restores
 * values from PlayerPrefs and marks itself DontDestroyOnLoad; later instances destroy themselves.
 * After that, each quality, sensitivity or UI scale change is written back to PlayerPrefs and
 * applied to the quality handler or to every scene camera. Per-user category data goes through the
 * ApplicationSettingsData listeners. Update handles the hotkeys that open and close the settings
 * panel, and a manage-account event opens the web account settings page.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Camera = SELVEVIK.RuntimeManagment.camera;

public class SettingsController : MonoBehaviour
{
    [Header("Scriptable Variables")] 
    [SerializeField] private ScriptableVariable<ScriptableQualityEnumVariable.Quality> currentQuality;
    [SerializeField] private ScriptableVariable<float> zoomSensitivity;
    [SerializeField] private ScriptableVariable<float> rotationSensitivity;
    [SerializeField] private ScriptableVariable<float> panSensitivity;
    [SerializeField] private ScriptableVariable<Resolution> screenResolution;
    [SerializeField] private ScriptableVariable<List<Camera>> camerasList;
    [SerializeField] private ScriptableVariable<float> uiScale;
    [SerializeField] private ScriptableVariable<float> maximumUiScale;
    [SerializeField] private ScriptableVariable<float> minimumUiScale;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<bool> isTooltipActive;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<string> applicationServerEndpoint;

    [Header("Scriptable Events")] 
    [SerializeField] private ScriptableEventListener onExitDigitalTwin;
    [SerializeField] private ScriptableEventListener onManageAccountClicked;

    [SerializeField] private ApplicationSettingsData applicationSettingsData;


    /// <summary>
    /// These are the PlayerPrefs keys. Renaming one means values already stored under the old key
    /// are ignored.
    /// </summary>
    private const string ResolutionKey = "Resolution";
    private const string AmbientOcclusionKey = "AO";
    private const string ScreenSpaceReflectionsKey = "SSR";

    private const string ZoomSensitivityKey = "CameraZoomMulti";
    private const string RotationSensitivityKey = "CameraTouchMulti";
    private const string PanSensitivityKey = "CameraRmouseMulti";
    private const string UIScaleKey = "UIScale";

    private SELVEVIK.QualitySettings.QualitySettingsHandler qualitySettingsHandler;
    private SettingsPanelViewer viewer;

    /// <summary>
    /// This static field holds the first controller to run Awake. It is checked before any
    /// subscription, so later copies never attach handlers.
    /// </summary>
    private static SettingsController instance;

    #region Awake/OnDestroy/InitEvents...

    private void Awake()
    {
        // A duplicate destroys its own GameObject and returns before InitEvents, so only one set
        // of handlers exists.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        // The handler is created here only if none exists, then initialized before InitEvents
        // subscribes its SetResolution method.
        if (qualitySettingsHandler == null)
        {
            qualitySettingsHandler = new SELVEVIK.QualitySettings.QualitySettingsHandler();
        }

        qualitySettingsHandler.Initialize();

        InitEvents();
        // Loading runs after the handlers are attached, so any change notifications raised by its
        // assignments reach the same handlers that user changes reach.
        LoadSettings();

        // The object is moved to the scene root before DontDestroyOnLoad, because Unity applies
        // DontDestroyOnLoad only to root GameObjects.
        transform.parent = null;

        DontDestroyOnLoad(gameObject);
    }

    private void InitEvents()
    {
        currentQuality.OnValueChanged += SetQuality;
        zoomSensitivity.OnValueChanged += SetZoomSensitivity;
        rotationSensitivity.OnValueChanged += SetRotationSensitivity;
        isDigitalTwinOpen.OnValueChanged += SetQualitySettings;
        panSensitivity.OnValueChanged += SetPanSensitivity;
        uiScale.OnValueChanged += SetUIScale;
        onExitDigitalTwin += OnExitDigitalTwin;
        // This method group is bound to the current qualitySettingsHandler, so unsubscribing
        // depends on the same handler instance still being assigned.
        screenResolution.OnValueChanged += qualitySettingsHandler.SetResolution;
        onManageAccountClicked += OpenAccountSettingsExternal;
        applicationSettingsData.InitListeners();
        // When the camera list changes, the current sensitivities are reapplied to the new
        // cameras.
        camerasList.OnValueChanged += InitCameraSettings;
    }

    private void OnDestroy()
    {
        // Duplicates returned from Awake without subscribing, so they skip unsubscribing.
        if (instance != this)
        {
            return;
        }

        UnInitEvents();
    }

    private void UnInitEvents()
    {
        currentQuality.OnValueChanged -= SetQuality;
        zoomSensitivity.OnValueChanged -= SetZoomSensitivity;
        rotationSensitivity.OnValueChanged -= SetRotationSensitivity;
        panSensitivity.OnValueChanged -= SetPanSensitivity;
        uiScale.OnValueChanged -= SetUIScale;
        onExitDigitalTwin -= OnExitDigitalTwin;
        screenResolution.OnValueChanged -= qualitySettingsHandler.SetResolution;
        onManageAccountClicked -= OpenAccountSettingsExternal;
        isDigitalTwinOpen.OnValueChanged -= SetQualitySettings;
        camerasList.OnValueChanged -= InitCameraSettings;
    }

    private void InitCameraSettings(List<Camera> sceneCameras)
    {
        // A null camera list is ignored.
        if (sceneCameras == null)
        {
            return;
        }

        SetZoomSensitivity(zoomSensitivity.Value);
        SetRotationSensitivity(rotationSensitivity.Value);
        SetPanSensitivity(panSensitivity.Value);
    }

    #endregion

    private void SetQualitySettings(bool state)
    {
    }

    private void Update()
    {
        // Escape only closes the panel, while the ToggleSettings3D hotkey flips it open or closed.
        if (HotkeyManager.IsKeyDown(HotKey.Escape) && isSettingsPanelOpen.Value)
        {
            isSettingsPanelOpen.Value = false;
        }

        if (HotkeyManager.IsKeyDown(HotKey.ToggleSettings3D))
        {
            isSettingsPanelOpen.Value = !isSettingsPanelOpen.Value;
        }

        if (!ApplicationConfig.IsMobile())
        {
            return;
        }

        // On mobile, Escape also closes the panel while the key is held, not only on the frame it
        // is first pressed.
        if (HotkeyManager.IsKey(HotKey.Escape) && isSettingsPanelOpen.Value)
        {
            isSettingsPanelOpen.Value = false;
        }
    }

    private void SetQuality(ScriptableQualityEnumVariable.Quality value)
    {
        // The AO and SSR flags are stored before the handler applies the preset.
        SaveSettingFromQuality(value);
        qualitySettingsHandler.SetGeneralQuality(value);
    }

    private void SetRotationSensitivity(float value)
    {
        UpdateRotation(value);
        PlayerPrefs.SetFloat(RotationSensitivityKey, value);
    }

    private void SetZoomSensitivity(float value)
    {
        // Zoom is clamped before it is both applied and stored. Rotation and pan store the raw
        // value and clamp only when applying, so a rotation of 0.01 is stored as 0.01 but applied
        // as 0.05.
        value = ClampZoomSensitivity(value);
        UpdateZoom(value);
        PlayerPrefs.SetFloat(ZoomSensitivityKey, value);
    }

    private static float ClampZoomSensitivity(float value)
    {
        return Mathf.Max(value, 0.05f);
    }

    private void SetPanSensitivity(float value)
    {
        UpdatePan(value);
        PlayerPrefs.SetFloat(PanSensitivityKey, value);
    }

    private void SetUIScale(float value)
    {
        // Only the stored value is clamped; the variable keeps its value. For example, with bounds
        // 0.5 to 2, a value of 2.3 is stored as 2.
        PlayerPrefs.SetFloat(UIScaleKey, Mathf.Clamp(value, minimumUiScale.Value, maximumUiScale.Value));
    }

    private void UpdateRotation(float value)
    {
        value = Mathf.Max(value, 0.05f);

        // Null entries are skipped, but camerasList.Value itself must not be null when any
        // sensitivity is applied.
        foreach (var sceneCamera in camerasList.Value.Where(sceneCamera => sceneCamera != null))
        {
            sceneCamera.SetTouchRotateMulti(value);
        }
    }

    private void UpdateZoom(float value)
    {
        foreach (var sceneCamera in camerasList.Value.Where(sceneCamera => sceneCamera != null))
        {
            sceneCamera.SetTouchMulti(value);
        }
    }

    private void UpdatePan(float value)
    {
        value = Mathf.Max(value, 0.05f);

        foreach (var sceneCamera in camerasList.Value.Where(sceneCamera => sceneCamera != null))
        {
            sceneCamera.SetTouchRmouseMulti(value);
        }
    }

    private void SaveSettingFromQuality(ScriptableQualityEnumVariable.Quality quality)
    {
        // HIGH maps to AO 1 and SSR 1, MEDIUM to AO 1 and SSR 0, and LOW to both 0.
        // GetQualityFromSettings reverses this mapping.
        int ao = (quality == ScriptableQualityEnumVariable.Quality.HIGH ||
                  quality == ScriptableQualityEnumVariable.Quality.MEDIUM) ? 1 : 0;
        int ssr = (quality == ScriptableQualityEnumVariable.Quality.HIGH) ? 1 : 0;

        PlayerPrefs.SetInt(ScreenSpaceReflectionsKey, ssr);
        PlayerPrefs.SetInt(AmbientOcclusionKey, ao);
    }

    private void LoadSettings()
    {
        // A missing key yields -1, and that -1 is passed to the handler as-is.
        int resolution = GetPlayerPrefsValue(ResolutionKey);
        int ao = GetPlayerPrefsValue(AmbientOcclusionKey);
        int ssr = GetPlayerPrefsValue(ScreenSpaceReflectionsKey);

        // activeDigitalTwin.Value must be set before this Awake runs, because its ShowToolTip is
        // read here.
        isTooltipActive.Value = activeDigitalTwin.Value.ShowToolTip;
        
        // Sensitivities default to 0.5 and UI scale defaults to 1 when nothing is stored.
        zoomSensitivity.Value = ClampZoomSensitivity(PlayerPrefs.GetFloat(ZoomSensitivityKey, 0.5f));
        rotationSensitivity.Value = PlayerPrefs.GetFloat(RotationSensitivityKey, 0.5f);
        panSensitivity.Value = PlayerPrefs.GetFloat(PanSensitivityKey, 0.5f);
        uiScale.Value = PlayerPrefs.GetFloat(UIScaleKey, 1f); 
        qualitySettingsHandler.SetResolution(resolution);
        qualitySettingsHandler.SetAO(ao);
        qualitySettingsHandler.SetSSR(ssr);
        // The cameras are updated directly here, and this does not depend on whether the
        // assignments above raised change events.
        UpdateZoom(zoomSensitivity.Value);
        UpdateRotation(rotationSensitivity.Value);
        UpdatePan(panSensitivity.Value);
        
        // Missing or mixed flags fall through to LOW; for example, AO 1 with SSR -1 gives LOW.
        currentQuality.Value = GetQualityFromSettings(ao, ssr);
    }

    private void OpenAccountSettingsExternal()
    {
        string serverDomain = "";
        string endpoint = applicationServerEndpoint.Value;
        // The endpoint is matched by substring. "qa.teldazo" is checked before "dev.teldazo", and
        // any other endpoint uses the production domain. Each choice is prefixed with the active
        // domain.
        if (endpoint.Contains("qa.teldazo"))
        {
            serverDomain = ApplicationConfig.ActiveDomain + ".qa.teldazo.example";
        }
        else if (endpoint.Contains("dev.teldazo"))
        {
            serverDomain = ApplicationConfig.ActiveDomain + ".dev.teldazo.example";
        }
        else
        {
            serverDomain = ApplicationConfig.ActiveDomain + ".teldazo.example";
        }

        // The device id and the application token are passed as query parameters of the opened
        // page.
        Application.OpenURL($"https://{serverDomain}/account-settings?deviceId_v2={SELVEVIK.Static.ApplicationConfig.DeviceID}&token={ApplicationConfig.ApplicationToken}");
    }

    private ScriptableQualityEnumVariable.Quality GetQualityFromSettings(int ao, int ssr)
    {
        if (ao == 1 && ssr == 1)
        {
            return ScriptableQualityEnumVariable.Quality.HIGH;
        }

        if (ao == 1 && ssr == 0)
        {
            return ScriptableQualityEnumVariable.Quality.MEDIUM;
        }

        return ScriptableQualityEnumVariable.Quality.LOW;
    }

    /// <summary>
    /// Returning -1 lets callers tell a missing key apart from a stored 0.
    /// </summary>
    private int GetPlayerPrefsValue(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        return -1;
    }

    private void OnExitDigitalTwin()
    {
        // After leaving the digital twin, uiScale changes are no longer written to PlayerPrefs.
        uiScale.OnValueChanged -= SetUIScale;
    }
}
