/*
 * Manages the active device's hotspot locations, shown as a list of buttons and as floating
 * pointer markers on a hotspots canvas, with the camera moving between them. Shared state lives in
 * ScriptableVariables. isHotspotsToggledOn drives SetHotspotsVisibility, which builds or tears
 * down both lists, while supportHotSpots and isArOpen can switch hotspots off. A location can be
 * selected by button, pointer click or the cycle coroutine. Selection fires OnMoveFromLocation on
 * the previous location, recolours the pointers, moves the camera and fires OnMoveToLocation on
 * the new one. ActiveHotSpot and previousHotSpotId hold the current and last location indexes.
 * Start needs the SceneRefs hotspots panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

namespace SELVEVIK.UI
{
  public class LocationsManager : MonoBehaviour
  {
    public bool CreateListOnStart;
    public bool RemoveNonVRLocations;

    public GameObject LocationPrefab;
    public Transform LocationParent;

    public PointerToObject Prefab;
    [Header("UI")]
    [SerializeField] private FrontlineButton showAnnotationsButton;
    [SerializeField] private FrontlineButton alwaysShowDescriptionButton;
    [SerializeField] private FrontlineButton automaticallyCycleHotspotsButton;
    [SerializeField] private FrontlineInputField cycleTimeInputField;

    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isHotspotsToggledOn;
    [SerializeField] private ScriptableVariable<Transform> hotspotsCanvas;
    [SerializeField] private ScriptableVariable<bool> supportHotSpots;
    [SerializeField] private ScriptableVariable<Device> ActiveDevice;
    [SerializeField] private ScriptableVariable<bool> isArOpen;

    private FrontlineText hotSpotsTitleText;
    private float cycleTime = 3f;

    private int ActiveHotSpot;
    /// <summary>
    /// -1 means no location has been visited yet, so the first OnLocationPressed fires no
    /// OnMoveFromLocation.
    /// </summary>
    private int previousHotSpotId = -1; 

    private Toggle toggle;

    public System.Collections.Generic.List<GameObject> Locations;

    public List<PointerToObject> AllPointerToObject;

    private bool isPersistentDesciptions;
    /// <summary>
    /// Captured in Start so that closing AR restores the starting support value instead of forcing
    /// it on. Example: if hotspots were unsupported at start, closing AR leaves them unsupported.
    /// </summary>
    private bool wasHotspotsSupported;

    private Coroutine cycleCoroutine;

    void Awake()
    {
      // Set on the prefab before any pointer is cloned from it.
      Prefab.IsHotspot = true;
      TryGetComponent<Toggle>(out toggle);
      
      // Computed once in Awake for every Device found, inactive ones included. The offset is taken
      // relative to UIData.MainModelStartPosition, or the origin when there is no UIData;
      // CreateAllPointerList later copies it into the pointers.
      CalculateLocationsOffsets();
    }

    private void CalculateLocationsOffsets()
    {
      IEnumerable<Device.Location> allLocations = FindObjectsOfType<Device>(true).Where(device => device.DeviceLocations != null).SelectMany(device => device.DeviceLocations);
      var mainModelStartPosition = UIData.HasInstance ? UIData.Instance.MainModelStartPosition : Vector3.zero;

      foreach (var location in allLocations)
      {
        location.offsetFromMainModel = location.Position.transform.position - mainModelStartPosition;
      }
    }

    void Start()
    {
      // Without CreateListOnStart, none of the panel references or event subscriptions below are
      // set up.
      if (!CreateListOnStart) return;
      hotSpotsTitleText = SceneRefs.instance.hotSpotsPanel.titleText;
      showAnnotationsButton = SceneRefs.instance.hotSpotsPanel.showAnnotationsButton;
      alwaysShowDescriptionButton = SceneRefs.instance.hotSpotsPanel.alwaysShowDescriptionButton;
      automaticallyCycleHotspotsButton = SceneRefs.instance.hotSpotsPanel.automaticallyCycleHotspotsButton;
      cycleTimeInputField = SceneRefs.instance.hotSpotsPanel.cycleTimeInputField;

      if (cycleTimeInputField != null)
      {
        cycleTimeInputField.onValueChanged += SetCycleTime;
      }

      showAnnotationsButton.onValueChanged += SetHotspotViewState;
      // Each handler is subscribed and then called once with the current value, so the initial
      // state matches the UI.
      SetHotspotViewState(showAnnotationsButton.isOn);

      SetHotspotsVisibility(isHotspotsToggledOn.Value);

      alwaysShowDescriptionButton.onValueChanged += TogglePersistentDescriptions;

      isArOpen.OnValueChanged += DisableHotspotsOnAr; 

      automaticallyCycleHotspotsButton.onValueChanged += CycleThroughHotspots;
      isHotspotsToggledOn.OnValueChanged += SetHotspotsVisibility;
      supportHotSpots.OnValueChanged += OnSupportHotspotsChanged;
      wasHotspotsSupported = supportHotSpots.Value;

      SingletonMonoBehavior<UIDataUIManager>.Instance.GetMainDevice();
    }

    void OnDestroy()
    {
      isHotspotsToggledOn.OnValueChanged -= SetHotspotsVisibility;
      supportHotSpots.OnValueChanged -= OnSupportHotspotsChanged;
      isArOpen.OnValueChanged -= DisableHotspotsOnAr;
    }

    private void DisableHotspotsOnAr(bool state)
    {
      // Opening AR turns support off; closing it restores the value captured at start.
      supportHotSpots.Value = !state && wasHotspotsSupported;
    }
    private void OnSupportHotspotsChanged(bool isSupportingHotspots)
    {
      // Support turning on rebuilds the list only if hotspots are toggled on; any other change
      // toggles them off.
      if (isSupportingHotspots && isHotspotsToggledOn.Value)
      {
        CreateLocationsList();
      }
      else
      {
        ToggleHotSpotsState(false);
      }
    }

    private void TogglePersistentDescriptions(bool state)
    {
      AllPointerToObject.ForEach(o => { o.descriptionRectTransform.gameObject.SetActive(state); });
    }

    public void CycleThroughHotspots(bool state)
    {
      // Any running cycle is stopped first, so this class runs at most one cycle coroutine.
      if (cycleCoroutine != null)
      {
        StopCoroutine(cycleCoroutine);
        cycleCoroutine = null;
      }
      if (state)
      {
        cycleCoroutine = StartCoroutine(CycleEnumerator());
      }
    }

    IEnumerator CycleEnumerator()
    {
      // After a short delay, each pass moves to the next location and then waits cycleTime plus
      // that new location's CameraSpeedTime. Example: a cycleTime of 3 and a CameraSpeedTime of
      // 0.5 give 3.5 s between moves.
      yield return new WaitForSeconds(0.1f);
      float timer = 0;
      while (true)
      {
        MoveNextLocation();
        while (timer < (cycleTime + ActiveDevice.Value.DeviceLocations[ActiveHotSpot].CameraSpeedTime))
        {
          timer += Time.deltaTime;
          yield return null;
        }
        timer = 0;
      }
    }

    private void SetCycleTime(string newCycleTime)
    {
      if (int.TryParse(newCycleTime, out int input))
      {
        // Non-integer text is logged and leaves cycleTime unchanged; integers are clamped to 1–99
        // and written back, so "150" becomes 99.
        input = Mathf.Clamp(input, 1, 99);
        cycleTimeInputField.text = input.ToString();
        cycleTime = input;
      }
      else
      {
        Debug.LogError("Invalid cycle time input: " + newCycleTime);
      }
    }

    public void MoveNextLocation()
    {
      MoveNextLocation(1);
    }
    public void MoveNextLocation(int jump)
    {
      // Wraps in both directions. Example: with 5 locations, 4 plus 1 becomes 0, and 0 minus 1
      // becomes 4.
      ActiveHotSpot += jump;
      if (ActiveHotSpot < 0)
        ActiveHotSpot = ActiveDevice.Value.DeviceLocations.Length-1;
      else if (ActiveHotSpot >= ActiveDevice.Value.DeviceLocations.Length)
        ActiveHotSpot = 0;
      
      OnLocationPressed(ActiveHotSpot);
    }

    public void OnLocationPressed(int id)
    {
      // The range check covers a previous index left over from a device that had more locations.
      if (previousHotSpotId >= 0 && previousHotSpotId < ActiveDevice.Value.DeviceLocations.Length)
      {
        ActiveDevice.Value.DeviceLocations[previousHotSpotId].OnMoveFromLocation.Invoke();
      }
      ActiveHotSpot = id;

      AllPointerToObject.ForEach(o =>
      {
        // The selected pointer is coloured Cold and the rest BackgroundLight2; descriptions follow
        // the selection unless always-show is on.
        SetHotspotButtonColor(o.hotspotButton, o.IdRef == id);

        if (!alwaysShowDescriptionButton.isOn)
        {
          o.descriptionRectTransform.gameObject.SetActive(ActiveHotSpot == o.IdRef);
        }
      });

      // Pointers are updated before this check, so an out-of-range id still clears the highlight.
      if (ActiveDevice.Value == null || ActiveDevice.Value.DeviceLocations.Length <= id) return;
      if (hotSpotsTitleText)
      {
        hotSpotsTitleText.text = ActiveDevice.Value.DeviceLocations[id].Name;
      }
      // Speeds at or below 0.1 are raised to 0.1 and written back into the location data.
      if (ActiveDevice.Value.DeviceLocations[id].CameraSpeedTime <= 0.1f)
      {
        ActiveDevice.Value.DeviceLocations[id].CameraSpeedTime = 0.1f;
      }
      RuntimeSceneManager.Instance.MoveCamTopoition(ActiveDevice.Value.DeviceLocations[id].Position, ActiveDevice.Value.DeviceLocations[id].ZDistance, ActiveDevice.Value.DeviceLocations[id].CameraSpeedTime);

      ActiveDevice.Value.DeviceLocations[id].OnMoveToLocation.Invoke();

      if (VRManager.Instance != null)
      {
        VRManager.Instance.SetVRLocation(ActiveDevice.Value.DeviceLocations[id].VRPosition);
      }

      previousHotSpotId = id;
    }

    private void SetHotspotButtonColor(FrontlineButton button, bool state)
    {
      button.onStyle.BackgroundColor = state ? ColorPalette.Type.Cold : ColorPalette.Type.BackgroundLight2; ;
      button.ApplyStyle();
    }

    public void ToggleHotSpotsState(bool state)
    {
      isHotspotsToggledOn.Value = state;
    }
    
    public void SetHotspotsVisibility(bool show)
    {
      // Registers itself as the panel's current manager only while shown.
      SceneRefs.instance.hotSpotsPanel.currentLocationsManager = show ? this : null;

      if (show)
      {
        CreateLocationsList();
      }
      else
      {
        ResetList();
      }

      // Pointers appear only when hotspots are shown and annotations are on.
      SetHotspotViewState(show && showAnnotationsButton.isOn);

      // Cycling follows visibility only while the auto-cycle button is on.
      if (automaticallyCycleHotspotsButton.isOn)
      {
        CycleThroughHotspots(show);
      }
    }

    public void SetHotspotViewState(bool state)
    {
      // Pointers are read by location index, so the loop relies on CreateAllPointerList having
      // made at least one pointer per location.
      if (AllPointerToObject.Count == 0 || ActiveDevice.Value == null || ActiveDevice.Value.DeviceLocations == null)
        return;

      float delay = 0;
      for (int i = 0; i < ActiveDevice.Value.DeviceLocations.Length; i++)
      {
        GameObject current = AllPointerToObject[i].gameObject;
        // Scale starts at zero and tweens to one with a 0.1 s stagger, so the fourth pointer
        // starts at 0.3 s.
        current.transform.localScale = Vector3.zero;

        current.SetActive(state);
        if (state)
          current.transform.DOScale(Vector3.one, 0.3f)
            .SetDelay(delay)
            .SetEase(Ease.OutBack);

        delay += 0.1f;
      }
    }

    public void CreateAllPointerList()
    {
      if (Prefab == null)
        return;

      // Pointers are pooled: all are hidden first and then reused by index, and new ones are made
      // only when the pool is short. Extras left from a device with more locations stay hidden.
      AllPointerToObject.ForEach(o => { o.gameObject.SetActive(false); });

      for (int i = 0; i < ActiveDevice.Value.DeviceLocations.Length; i++)
      {
        if (!ActiveDevice.Value.DeviceLocations[i].Position)
        {
          Debug.LogWarning("Missing Location position object");
          // A placeholder object gives the pointer a transform to follow.
          ActiveDevice.Value.DeviceLocations[i].Position = new GameObject($"Missing Pos at {i}");
        }

        if (AllPointerToObject.Count <= i)
        {
          PointerToObject go = Instantiate(Prefab.gameObject, hotspotsCanvas.Value).GetComponent<PointerToObject>();
          go.name = $"Hotspot Location {i + 1}";
          hotspotsCanvas.Value.TryGetComponent(out go.CanvasRef);

          AllPointerToObject.Add(go);
        }

        AllPointerToObject[i].OffsetFromMainModel = ActiveDevice.Value.DeviceLocations[i].offsetFromMainModel;
        AllPointerToObject[i].LookAtObject = ActiveDevice.Value.DeviceLocations[i].Position.transform;
        AllPointerToObject[i].Id.text = (i + 1).ToString();
        AllPointerToObject[i].IdRef = i;
        // Listeners are cleared so that a reused pointer does not call OnLocationPressed twice.
        AllPointerToObject[i].OnClick.RemoveAllListeners();
        AllPointerToObject[i].OnClick.AddListener(OnLocationPressed);
        AllPointerToObject[i].DeviceRefName = ActiveDevice.Value.DeviceLocations[i].Name;

        AllPointerToObject[i].titleText.text = ActiveDevice.Value.DeviceLocations[i].Name;
        AllPointerToObject[i].descriptionRectTransform.gameObject.SetActive(alwaysShowDescriptionButton.isOn);
        AllPointerToObject[i].descriptionTitleText.text = ActiveDevice.Value.DeviceLocations[i].Description;
        // The description text is shown when either the title or the description is non-empty.
        AllPointerToObject[i].descriptionTitleText.gameObject.SetActive(AllPointerToObject[i].titleText.text != "" || AllPointerToObject[i].descriptionTitleText.text != "");
        SetHotspotButtonColor(AllPointerToObject[i].hotspotButton, false);
      }
    }

    public void CreateLocationsList()
    {
      // Reset after ResetList, so OnMoveFromLocation fires for the location that was last active
      // and not for location 0.
      ResetList();
      ActiveHotSpot = 0;

      if (!ActiveDevice.Value)
      {
        Debug.Log("No active device");
        return;
      }

      if (ActiveDevice.Value.DeviceLocations != null)
      {
        for (int i = 0; i < ActiveDevice.Value.DeviceLocations.Length; i++)
        {
          // Skipped locations leave gaps in the button numbering, because fb.id and the label keep
          // the location index; pointers are still made for every location.
          if (RemoveNonVRLocations && ActiveDevice.Value.DeviceLocations[i].VRPosition == null)
          {
            continue;
          }

          GameObject go = Instantiate(LocationPrefab);
          go.transform.SetParent(LocationParent);
          go.transform.localScale = Vector3.one;
          go.transform.localPosition = Vector3.zero;
          go.transform.localEulerAngles = Vector3.zero;
          go.SetActive(true);
          Locations.Add(go);
          FrontlineButton fb = go.GetComponent<FrontlineButton>();
          
          // The lambda reads fb.id at click time, so it uses the value set on the next line.
          fb.clicked += () => OnLocationPressed(fb.id);
          
          fb.id = i;
          fb.textRef.text = (i + 1) + ". " + ActiveDevice.Value.DeviceLocations[i].Name;
        }
      }
      CreateAllPointerList();
      LayoutRebuilder.ForceRebuildLayoutImmediate(LocationParent as RectTransform);
    }

    public void ResetList()
    {
      if (ActiveDevice.Value != null && ActiveDevice.Value.DeviceLocations != null)
      {
        for (int i = 0; i < ActiveDevice.Value.DeviceLocations.Length; i++)
        {
          // Only the active location gets OnMoveFromLocation before the buttons are destroyed.
          if (i == ActiveHotSpot)
          {
            ActiveDevice.Value.DeviceLocations[i].OnMoveFromLocation.Invoke();
          }
        }
      }
      foreach (GameObject g in Locations)
      {
        Destroy(g);
      }
      Locations.Clear();
    }
    
    void OnProceduresPanelOpen(bool state)
    {
      // Opening the procedures panel switches hotspots off; closing it leaves them as they are.
      if(state)
        ToggleHotSpotsState(false);
    }
    
    public void ShowButton(bool show)
    {
      gameObject.SetActive(show);

      // Hiding also turns off the Toggle found in Awake, if there is one.
      if (!show && toggle != null)
      {
        toggle.isOn = false;
      }
    }
  }
}
