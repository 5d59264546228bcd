/*
 * Builds one button per location of the active device and moves the camera to a location when
 * asked. When a VR player and a VR position both exist, it also moves the VR player. Buttons are
 * kept in Locations so that a rebuild can destroy the old ones first.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationsManager : MonoBehaviour
{
    public GameObject LocationPrefab;
    public List<GameObject> Locations = new List<GameObject>();
    public Transform LocationParent;
    public bool CreateListOnStart;

    public Device ActiveDevice;

    public void OnLocationPressed(int id)
    {
        // The same id indexes DeviceLocations for the camera target and the VR pose, so it must be
        // within the array.
        RuntimeSceneManager.Instance.MoveCamTopoition(ActiveDevice.DeviceLocations[id].Position, ActiveDevice.DeviceLocations[id].ZDistance, 2);

        // The VR move runs only when both the VR player and that location's VRPosition exist.
        if (RuntimeSceneManager.Instance.VrPlayer && ActiveDevice.DeviceLocations[id].VRPosition)
        {
            RuntimeSceneManager.Instance.VrPlayer.transform.position = ActiveDevice.DeviceLocations[id].VRPosition.transform.position;
            RuntimeSceneManager.Instance.VrPlayer.transform.eulerAngles = ActiveDevice.DeviceLocations[id].VRPosition.transform.eulerAngles;
        }
    }

    public void CreatelocationList() {
        // Clearing first keeps repeated calls from stacking duplicate buttons.
        ResetList();
        for (int i = 0; i < ActiveDevice.DeviceLocations.Length; i++)
        {
            GameObject btn = Instantiate(LocationPrefab);

            // Local scale, position and rotation are reset after parenting so each button matches
            // the parent's space.
            btn.transform.parent = LocationParent;
            btn.transform.localScale = Vector3.one;
            btn.transform.localPosition = Vector3.zero;
            btn.transform.localEulerAngles = Vector3.zero;

            btn.gameObject.SetActive(true);

            UIButton uIButton = btn.GetComponent<UIButton>();
            // Id is set to the loop index, the same index space that OnLocationPressed uses for
            // DeviceLocations.
            uIButton.Id = i;
            uIButton.ButtonHeader.text = ActiveDevice.DeviceLocations[i].Name;

            Locations.Add(btn);
        }
    }

    public void ResetList()
    {
        foreach (var item in Locations)
        {
            Destroy(item);
        }
        Locations.Clear();
    }
    // Start is called before the first frame update
    void Start()
    {
        if (CreateListOnStart)
            Invoke("CreatelocationList", 1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
