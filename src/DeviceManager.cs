/*
 * Keeps the scene's devices and which one is active, and switches the UI and camera when the
 * active device changes. ActivateDevice updates the index and raises one UnityEventBool per
 * feature (components, isolation, extract, locations, x-ray), telling the UI whether the new
 * device supports it. It then opens the device panels, writes the header text, moves the camera
 * (and the VR player, if present) to the device's main location, and fires the device's enter
 * event. Isolation mode moves the active device's elements onto the scene manager's isolation
 * layer and back onto the default layer. DeviceReset turns isolation, x-ray, extract tools and
 * part isolation off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Microsoft.MixedReality.Toolkit;
using UnityEngine.Rendering;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;



public class DeviceManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start rather than Awake, so any script that reads it earlier gets null.
	/// </summary>
	public static DeviceManager Instance;

	#region AllDevices
	public List<Device> AllDevices;

	/// <summary>
	/// Indexes AllDevices directly, so ActiveDeviceId must stay within 0..Count-1, or every member
	/// that uses ActiveDevice throws.
	/// </summary>
	public Device ActiveDevice => AllDevices[ActiveDeviceId];

	public int ActiveDeviceId;

	#endregion

	public Panel[] DeviceViewPanel;
	public Text[] DeviceHeader;

	public RuntimeSceneManager RuntimeSceneManager;

	public bool IsDeviceinIso;

	public GameObject ExplodeButton;

	public UnityEventBool SetDeviceExtractState;
	public UnityEventBool SetDeviceXrayState;

	public UnityEventBool SetDeviceLocationsState;

	public UnityEventBool SetDeviceComponentsState;

	public UnityEventBool SetDeviceIsolateState;

	public bool XrayState;

	public void DeactivateDevice()
	{
		// Unity's implicit bool check skips the exit event when the entry is null or destroyed.
		if (ActiveDevice)
			ActiveDevice.OnDeviceExit?.Invoke();
	}

	public void ActivateDevice(int deviceId)
	{
		// This reads the device selected before the switch, so ActiveDeviceId must already be
		// valid on the very first call.
		Debug.Log(ActiveDevice.name);
		ActiveDeviceId = deviceId;

		// Each state event gets whether the new device has that feature: for example, zero
		// DeviceCompenents sends false and three sends true.
		if (AllDevices[deviceId].DeviceCompenents.Length > 0)
		{
			SetDeviceComponentsState.Invoke(true);
		}
		else
		{
			SetDeviceComponentsState.Invoke(false);
		}

		if (AllDevices[deviceId].DeviceElements.Count > 0)
		{
			SetDeviceIsolateState.Invoke(true);
		}
		else
		{
			SetDeviceIsolateState.Invoke(false);
		}

		foreach (Panel item in DeviceViewPanel)
		{
			item.OpenPanel();
		}

		foreach (Text item in DeviceHeader)
		{
			item.text = AllDevices[deviceId].DeviceName;
		}


		SetDeviceExtractState.Invoke(AllDevices[ActiveDeviceId].HasExtract);

		// Locations are shown only for a device that has any.
		SetDeviceLocationsState.Invoke(AllDevices[ActiveDeviceId].DeviceLocations.Length > 0);

		// Runs after ActiveDeviceId has changed, so ActiveDevice here and below is the newly
		// chosen device.
		RuntimeSceneManager.MoveCamTopoition(ActiveDevice.MainLocation.Position, ActiveDevice.MainLocation.ZDistance, 2f);

		// The VR player is moved only when both the player and the location's VR anchor exist,
		// copying the anchor's world position and rotation.
		if (RuntimeSceneManager.Instance.VrPlayer && ActiveDevice.MainLocation.VRPosition)
		{
			RuntimeSceneManager.Instance.VrPlayer.transform.position = ActiveDevice.MainLocation.VRPosition.transform.position;
			RuntimeSceneManager.Instance.VrPlayer.transform.eulerAngles = ActiveDevice.MainLocation.VRPosition.transform.eulerAngles;
		}
		//---------------------- Trigger Device Enter Event ----------------------
		ActiveDevice.OnDeviceEnter.Invoke();

		// X-ray controls are offered only when the device has a material manager, and XrayState is
		// read back from it so it matches that device's current x-ray state.
		if (ActiveDevice.DeviceMaterialManager)
		{
			SetDeviceXrayState.Invoke(true);
			XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();
		}
		else
		{
			SetDeviceXrayState.Invoke(false);
		}
	}

	public void ToggleXrayState()
	{

		// Both x-ray methods assume DeviceMaterialManager exists; DeviceReset checks for it before
		// calling SetXrayState.
		ActiveDevice.DeviceMaterialManager.ToggleXray();
		XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();
	}
	private void SetXrayState(bool state)
	{
		ActiveDevice.DeviceMaterialManager.SetXrayTo(state);
		XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();
	}

	public void ToggleMainDeviceIso()
	{
		SetMainDeviceIso(!IsDeviceinIso);
	}

	public void SetMainDeviceIso(bool state)
	{
		// Returning on an unchanged state stops repeated calls from redoing the layer changes and
		// the scene manager update.
		if (IsDeviceinIso == state)
		{
			return;
		}

		IsDeviceinIso = state;
		// The explode button is visible only while the device is isolated.
		ExplodeButton.SetActive(IsDeviceinIso);
		this.RuntimeSceneManager.SetIsoState(IsDeviceinIso);

		if (IsDeviceinIso)
		{
			foreach (GameObject item in ActiveDevice.DeviceElements)
			{
				StaticFunctions.ChangeChildLayers(this.RuntimeSceneManager.IsoLayer, item, false);
			}
		}
		else
		{
			foreach (GameObject item in ActiveDevice.DeviceElements)
			{
				StaticFunctions.ChangeChildLayers(this.RuntimeSceneManager.DefaultLayer, item, true);
			}
		}


	}

	public void DeviceReset()
	{
		SetMainDeviceIso(false);
		if (ActiveDevice.DeviceMaterialManager)
			SetXrayState(false);
		ExtractManager.Instance.ResetAllExtractTools();
		this.RuntimeSceneManager.SetPartIso(false);
	}

	public void SetOperationModuleState(bool active)
	{
		// Devices without an InteractionModule ignore this call.
		if (ActiveDevice.InteractionModule)
		{

			if (active)
			{
				ActiveDevice.InteractionModule.OnMoudleActivate.Invoke();
			}
			else
			{
				ActiveDevice.InteractionModule.OnMoudleDeactivate.Invoke();
			}
		}
	}

	void Start()
	{
		Instance = this;
		// Falls back to the scene manager singleton, which must already be set when this Start
		// runs.
		if (!this.RuntimeSceneManager)
		{
			this.RuntimeSceneManager = RuntimeSceneManager.Instance;
		}
	}
}
