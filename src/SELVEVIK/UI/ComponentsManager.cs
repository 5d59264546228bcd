/*
 * Builds a list of toggle entries, one per component of the active device, and applies each
 * toggle's state to that component's parts. Pressing entry id reads the toggle's isOn and passes
 * it to every part of component id. A part is either activated or deactivated, or highlighted or
 * unhighlighted through HighlightManager, depending on the component's UseGamobjectActiveState
 * flag. listedDevice remembers which device the current entries were built for. This lets
 * ResetList switch off that device's components before the list is rebuilt for a new ActiveDevice.
 */
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.UI
{
  public class ComponentsManager : MonoBehaviour
  {
    public GameObject ComponentPrefab;
    public System.Collections.Generic.List<UIToggle> Components;
    public Transform ComponentParent;

    public bool CreateListOnStart;

    public Device ActiveDevice;
    public Color HighlightColor = Color.white;

    private Device listedDevice;

    /// <summary>
    /// The toggle index is also the component index, because CreateComponentList sets t.Id = i in
    /// the same order it appends to Components.
    /// </summary>
    public void OnComponentPressed(int id)
    {
      SetCompnentsState(id, Components[id].ToggleRef.isOn);
    }

    private void SetCompnentsState(int id, bool state)
    {
      // Every part of the component gets the same state; the null-conditional call skips null
      // parts in the active-state branch.
      foreach (GameObject c in ActiveDevice.DeviceCompenents[id].CompenentParts)
      {
        if (ActiveDevice.DeviceCompenents[id].UseGamobjectActiveState)
        {
          c?.SetActive(state);
        }
        else
        {
          if (state)
          {
            HighlightManager.Instance.HighlightObject(c, HighlightColor);
          }
          else
            HighlightManager.Instance.UnHighlightObject(c);
        }
      }
    }

    public void CreateComponentList()
    {
      // Runs before listedDevice is overwritten, so the previous device's components are switched
      // off and its entries destroyed first.
      ResetList();
      listedDevice = ActiveDevice;

      for (int i = 0; i < ActiveDevice.DeviceCompenents.Length; i++)
      {
        GameObject go = Instantiate(ComponentPrefab);
        go.transform.parent = ComponentParent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.gameObject.SetActive(true);
        UIToggle t = go.GetComponent<UIToggle>();

        t.Id = i;
        try
        {
          string name = ActiveDevice.DeviceCompenents[i].CompenentName;
          // An empty name falls back to the first part's name; if that lookup throws, for example
          // on an empty parts array, the exception is logged and the entry keeps its default
          // header.
          if (name == "")
          {
            name = ActiveDevice.DeviceCompenents[i].CompenentParts[0].name;
          }
          t.SetHeader(name);
        }
        catch (System.Exception e)
        {
          Debug.Log(e);
        }
        if (ActiveDevice.DeviceCompenents[i].UseGamobjectActiveState)
        {
          t.SyncToGameobjectActiveState = ActiveDevice.DeviceCompenents[i].CompenentParts[0];
        }
        else
        {
          t.VarName = "IsOn";
        }

        Components.Add(t);
      }
    }

    public void ResetList()
    {
      // Swaps ActiveDevice to listedDevice for the turn-off, then restores it. Example: the list
      // was built for A and ActiveDevice is now B, so A's components are switched off and B's are
      // untouched.
      Device current = ActiveDevice;
      ActiveDevice = listedDevice != null ? listedDevice : current;
      TurnOffAllComponents();
      ActiveDevice = current;
      foreach (UIToggle c in Components)
      {
        Destroy(c.gameObject);
      }
      Components.Clear();
    }

    public void TurnOffAllComponents()
    {
      // Turn off this constraint if ComponentManager is not disabled when a device is deactivated  
      if (!ActiveDevice) return; 

      // Each component index gets state false, so active-state parts are deactivated and the rest
      // are unhighlighted.
      for (int i = 0; i < ActiveDevice.DeviceCompenents.Length; i++)
      {
        SetCompnentsState(i, false);
      }
    }

    void Update()
    {

    }
  }
}
