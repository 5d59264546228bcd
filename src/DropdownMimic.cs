/*
 * Keeps a VRDropDown and a UI Dropdown in two-way sync. OnEnable copies the options and selection
 * over, and the callbacks then forward each selection in both directions. The dropdown can come
 * from the same GameObject when it is not assigned. Nothing is wired if either side is missing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

  /// <summary>
  /// Mimics an existing Dropdown from a script.
  /// </summary>
  public class DropdownMimic : MonoBehaviour
  {
    [SerializeField] private VRDropDown dropdown;
    [SerializeField] private Dropdown toMimicDropdown;
    /// <summary>
    /// Set while pushing a VR selection into the mimicked dropdown, so that its listener does not
    /// send the same value back.
    /// </summary>
    private bool ignoreCb;

    private void Awake()
    {
      if (dropdown == null)
      {
        TryGetComponent(out dropdown);
      }

      if (dropdown && toMimicDropdown)
      {
        SetCallbacks();
      }
    }

    private void SetCallbacks()
    {
      dropdown.onValueChanged += selectedIdx =>
      {
        // The flag is cleared after the catch, so an exception logged here still leaves later
        // updates working.
        ignoreCb = true;
        try
        {
          toMimicDropdown.value = selectedIdx;
        }
        catch (Exception e)
        {
          Debug.LogError(e);
        }

        ignoreCb = false;
      };

      toMimicDropdown.onValueChanged.AddListener(selectedIdx =>
      {
        // Mimicked changes only propagate while this object is active in the hierarchy.
        if (gameObject.activeInHierarchy && !ignoreCb)
        {
          dropdown.value = selectedIdx;
        }
      });
    }

    private void OnEnable()
    {
      if (dropdown && toMimicDropdown)
      {
        // The options are rebuilt on every enable, so they reflect any changes made to the
        // mimicked list while this object was disabled.
        dropdown.ClearOptions();
        foreach (var option in toMimicDropdown.options)
        {
          var optionToAdd = new TMP_Dropdown.OptionData
                            {
                              text = option.text,
                              image = option.image
                            };
          dropdown.AddOption(optionToAdd);
        }

        dropdown.value = toMimicDropdown.value;
      }
    }
  }
