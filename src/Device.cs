/*
 * Holds inspector-set data for a device: serializable Location entries pairing a name with normal
 * and VR position objects, an event and two float settings; named groups of part objects with a
 * flag; and the Device component with its elements, flags, locations and events. At Start the
 * component fills its InteractionModule from its own GameObject when none was assigned.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Generic;
using SELVEVIK.Static.SettingsManagement;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class Location
{
    public string Name;
    public GameObject Position;
    public GameObject VRPosition;
    public UnityEvent OnMoveToLocation;
    public float ZDistance = 1;
    public float Time = 2;
}

[Serializable]
public class DeviceCompenent{
	public string CompenentName;
	public GameObject[] CompenentParts;
	public bool UseGamobjectActiveState = true;
}

public class Device : MonoBehaviour {
	public string DeviceName;
	public List<GameObject> DeviceElements;
	public InteractionModule InteractionModule;
	public DeviceCompenent[] DeviceCompenents;
	public bool IsActive = false;
	public int DeviceId;
	public MaterialManager DeviceMaterialManager;
	public bool IsIsolated;
	public bool HasExtract = true;
	public Location[] DeviceLocations;
	public Location MainLocation;
	public bool HasExplodeAnimation;
	public PlayAnim ExplodeAnimation;
    public UnityEvent OnDeviceEnter;
    public UnityEvent OnDeviceExit;

    public bool ShowMachineCoversButton = true;
    public bool ShowMachineIsolateButton = true;
    private void Start()
    {
	    // An inspector assignment wins, and the lookup runs only when the field is empty.
	    if (!InteractionModule && GetComponent<InteractionModule>())
	    {
		    InteractionModule = GetComponent<InteractionModule>();
	    }
    }

    private void Update()
    {
	    
    }
}
