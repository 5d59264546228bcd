/*
 * Builds one button per device in DeviceManager.AllDevices under DeviceParent, either at Start
 * when CreateListOnStart is set or not at all, and forwards a pressed id to
 * DeviceManager.ActivateDevice. Each button's Id is the device's index in AllDevices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeviceListManager : MonoBehaviour
{
    public GameObject DevicePrefab;

    public List<GameObject> Devices;

    public Transform DeviceParent;
    public bool CreateListOnStart;

    public DeviceManager DeviceManager;

    public void OnDevicePressed(int id)
    {
        DeviceManager.ActivateDevice(id);
    }

    private void CreateDeviceList()
    {
        ResetList();

        for (int i = 0; i < DeviceManager.AllDevices.Count; i++)
        {

            Device d = DeviceManager.AllDevices[i];

            GameObject newObject;
            newObject = Instantiate(DevicePrefab);
            // Setting the parent keeps the world transform, so local scale, position and rotation
            // are reset afterwards to put the button at the parent's origin with unit scale.
            newObject.transform.parent = DeviceParent;
            newObject.transform.localScale = Vector3.one;
            newObject.transform.localPosition = Vector3.zero;
            newObject.transform.localEulerAngles = Vector3.zero;
            newObject.gameObject.SetActive(true);

            UIButton button = newObject.GetComponent<UIButton>();
            // The Id is the loop index, so the third device gets Id 2, the same kind of index
            // OnDevicePressed passes to ActivateDevice.
            button.Id = i;
            button.ButtonHeader.text = d.DeviceName;
        }
    }

    public void ResetList()
    {
        // Destroys every object held in Devices, then empties the list.
        foreach (GameObject o in Devices)
        {
            Destroy(o);
        }
        Devices.Clear();
    }

    void Start()
    {
        if (CreateListOnStart) CreateDeviceList();
    }

    void Update()
    {

    }
}
