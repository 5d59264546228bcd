/*
 * Builds one toggle per component of the active device and switches that component's scene objects
 * on or off. Building a list first tears down the previous list and turns off all parts of the
 * device it was built for. Each toggle carries its component index as its Id, and
 * OnComponentPressed uses that Id to index both the toggle list and the device's component array,
 * so the two must stay in the same order.
 */
using Microsoft.MixedReality.Toolkit.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComponentsManager : MonoBehaviour
{
    public GameObject ComponentPrefab;
    public List<UIToggle> Components;
    public Transform ComponentParent;
    public bool CreateListOnStart = false;
    public Device ActiveDevice;

    /// <summary>
    /// Device the current toggles were built for; ResetList turns off its parts even after
    /// ActiveDevice has changed.
    /// </summary>
    private Device listedDevice;

    public void OnComponentPressed(int id)
    {
        // Parts are set to the opposite of the toggle's current isOn value.
        SetCompnentsState(id, !Components[id].ToggleRef.isOn);
    }
    void SetCompnentsState(int id, bool state)
    {
        foreach(var go in ActiveDevice.DeviceCompenents[id].CompenentParts)
        {
            // Components that do not use the active-state flag are left untouched, and null part
            // entries are skipped.
            if(ActiveDevice.DeviceCompenents[id].UseGamobjectActiveState && go)
            {
                go.SetActive(state);
            }
        }
    }

    public void CreateComponentList()
    {
        ResetList();
        listedDevice = ActiveDevice;
        for (int i = 0; i < ActiveDevice.DeviceCompenents.Length; i++)
        {
            GameObject comp = Instantiate(ComponentPrefab);
            // Setting transform.parent keeps world placement, so scale, position and rotation are
            // reset to local defaults right after.
            comp.transform.parent = ComponentParent;
            comp.transform.localScale = Vector3.one;
            comp.transform.localPosition = Vector3.zero;
            comp.transform.localEulerAngles = Vector3.zero;
            comp.gameObject.SetActive(true);
            var UIToggle = comp.GetComponent<UIToggle>();
            UIToggle.Id = i;
            UIToggle.ButtonHeader.text = ActiveDevice.DeviceCompenents[i].CompenentName;

            if (ActiveDevice.DeviceCompenents[i].CompenentParts.Length > 0 && ActiveDevice.DeviceCompenents[i].UseGamobjectActiveState)
            {
                // The toggle follows the active state of the first part only, and only when the
                // component has parts and uses the active-state flag.
                UIToggle.SyncToGameobjectActiveState = ActiveDevice.DeviceCompenents[i].CompenentParts[0];
            }
            Components.Add(UIToggle);
        }
    }

    public void ResetList()
    {
        // Turns off the parts of the device the list was built for, which ActiveDevice may no
        // longer be.
        Device current = ActiveDevice;
        ActiveDevice = listedDevice != null ? listedDevice : current;
        TurnOffAllComponents();
        ActiveDevice = current;
        foreach (var comp in Components)
        {
            // The toggles' GameObjects are destroyed and the list emptied, so indices start again
            // from 0 on the next build.
            Destroy(comp.gameObject);
        }
        Components.Clear();
    }

    public void TurnOffAllComponents()
    {
        // Iterates the components of ActiveDevice, which may differ from the device the current
        // toggles were built for.
        for (int i = 0; i < ActiveDevice.DeviceCompenents.Length; i++)
        {
            SetCompnentsState(i, false);
        }
    }

    void Update()
    {

    }
}
