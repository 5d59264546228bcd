/*
 * When CreateListOnStart is set, Start fetches the main device from UIDataUIManager and builds one
 * button per sub-device. Each button is labelled with DeviceName and given its list index as Id. A
 * press with that index activates the matching device through SubSystemsManager.
 */
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.UI
{
  public class DeviceListManager : MonoBehaviour
  {
    public GameObject DevicePrefab;
    public Transform DeviceParent;

    public bool CreateListOnStart;

    public List<Device> DeviceList;

    public void OnDevicePressed(int id)
    {
      // id indexes DeviceList, which CreateDeviceList replaces with the list it was given.
      SingletonMonoBehavior<RuntimeManagment.Managers.SubSystemsManager>.Instance.ActivateDevice(DeviceList[id]);
    }

    private void CreateDeviceList(List<Device> deviceList)
    {
      DeviceList = deviceList;
      for (int i = 0; i < DeviceList.Count; i++)
      {
        Device subSystem = DeviceList[i];

        GameObject go = Instantiate(DevicePrefab);
        go.transform.SetParent(DeviceParent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.SetActive(true);
        UIButton t = go.GetComponent<UIButton>();
        t.Id = i;
        t.SetHeader(subSystem.DeviceName);
      }
      // Forces the layout to rebuild now so the parent fits the new buttons in the same frame.
      LayoutRebuilder.ForceRebuildLayoutImmediate(DeviceParent as RectTransform);
    }

    private void Start()
    {
      if (!CreateListOnStart)
        return;

      Device main = SingletonMonoBehavior<UIDataUIManager>.Instance.GetMainDevice();
      // Unity's object test is false for a null or destroyed device, and in that case no list is
      // built.
      if (main)
      {
        CreateDeviceList(main.SubDevices);
      }
    }
  }
}
