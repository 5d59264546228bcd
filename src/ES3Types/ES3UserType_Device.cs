/*
 * Saves and loads a Device component, which carries a name, element and sub-device lists,
 * component and custom-button arrays, locations, a set of boolean state flags, and references to a
 * material manager and an interaction module. WriteComponent emits one keyed entry for each of
 * these members. The sync and async read methods loop over the stored keys, assign the matching
 * members on the existing Device and skip anything they do not recognise. Location data goes
 * through the user-defined location serializers' static instances, and the material manager and
 * interaction module are stored by reference.
 */
using System;
using System.Collections.Generic;
using ES3Internal;
using UnityEngine;
using Cysharp.Threading.Tasks;

/// <summary>
/// Warning: Changing the Types namespace, class name or script file name may result in previously serialized data not being recognised when loading it.
/// </summary>
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("DeviceName", "DeviceElements", "DisableChildren", "DeviceCompenents", "SubDevices", "IsActive", "IsIsolated", "DeviceLocations", "CustomButtons", "HasExtract", "ShowMachineIsolateButton", "CoverXrayOnEnter", "HasExplodeAnimation", "IsolateOnEnter", "ExplodeState", "MainLocation", "DeviceMaterialManager", "InteractionModule", "customButtonToggles")]
	public class ES3UserType_Device : ES3ComponentType
	{
	    /// <summary>
	    /// Assigned in the constructor; ES3UserType_DeviceArray reads it when that type is built.
	    /// </summary>
	    public static ES3Type Instance;

		public ES3UserType_Device() : base(typeof(SELVEVIK.RuntimeManagment.Device)){ Instance = this; priority = 1;}


		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device)obj;
			
			// Each key string here is what ends up in the save data, so renaming one strands
			// earlier saves under the old key.
			writer.WriteProperty("DeviceName", instance.DeviceName, ES3Type_string.Instance);
			writer.WriteProperty("DeviceElements", instance.DeviceElements, ES3Type_GameObjectList.Instance);
			writer.WriteProperty("DisableChildren", instance.DisableChildren, ES3Type_bool.Instance);
			// Members with no dedicated serializer are looked up or created through
			// ES3TypeMgr.GetOrCreateES3Type at write time. The read side passes only the target
			// type and leaves resolution to the reader.
			writer.WriteProperty("DeviceCompenents", instance.DeviceCompenents, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(SELVEVIK.RuntimeManagment.Device.DeviceCompenent[]), true));
			// SubDevices holds other Device components, so each nested device is written according
			// to the serializer resolved for that list type.
			writer.WriteProperty("SubDevices", instance.SubDevices, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<SELVEVIK.RuntimeManagment.Device>), true));
			// The boolean flags are stored independently, and nothing here keeps IsActive,
			// IsIsolated and ExplodeState consistent with one another.
			writer.WriteProperty("IsActive", instance.IsActive, ES3Type_bool.Instance);
			writer.WriteProperty("IsIsolated", instance.IsIsolated, ES3Type_bool.Instance);
			// The Location serializers are reached through their static Instance fields, which
			// must already be set when this method runs.
			writer.WriteProperty("DeviceLocations", instance.DeviceLocations, ES3UserType_LocationArray.Instance);
			writer.WriteProperty("CustomButtons", instance.CustomButtons, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(SELVEVIK.RuntimeManagment.InteractionModule.CustomButton[]), true));
			writer.WriteProperty("HasExtract", instance.HasExtract, ES3Type_bool.Instance);
			writer.WriteProperty("ShowMachineIsolateButton", instance.ShowMachineIsolateButton, ES3Type_bool.Instance);
			writer.WriteProperty("CoverXrayOnEnter", instance.CoverXrayOnEnter, ES3Type_bool.Instance);
			writer.WriteProperty("HasExplodeAnimation", instance.HasExplodeAnimation, ES3Type_bool.Instance);
			writer.WriteProperty("IsolateOnEnter", instance.IsolateOnEnter, ES3Type_bool.Instance);
			writer.WriteProperty("ExplodeState", instance.ExplodeState, ES3Type_bool.Instance);
			writer.WriteProperty("MainLocation", instance.MainLocation, ES3UserType_Location.Instance);
			// The material manager and interaction module are written as references, not as copies
			// of their contents.
			writer.WritePropertyByRef("DeviceMaterialManager", instance.DeviceMaterialManager);
			writer.WritePropertyByRef("InteractionModule", instance.InteractionModule);
		}

		protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device)obj;
			// Keys arrive in stored order, not in the order of this switch. A key absent from the
			// data leaves that member as the Device already had it.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "DeviceName":
						instance.DeviceName = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "DeviceElements":
						instance.DeviceElements = await reader.ReadAsync<System.Collections.Generic.List<UnityEngine.GameObject>>(ES3Type_GameObjectList.Instance);
						break;
					case "DisableChildren":
						instance.DisableChildren = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DeviceCompenents":
						// Read with no explicit ES3Type, so the reader resolves the serializer for
						// the DeviceCompenent array from the requested type.
						instance.DeviceCompenents = await reader.ReadAsync<SELVEVIK.RuntimeManagment.Device.DeviceCompenent[]>();
						break;
					case "SubDevices":
						instance.SubDevices = await reader.ReadAsync<System.Collections.Generic.List<SELVEVIK.RuntimeManagment.Device>>();
						break;
					case "IsActive":
						instance.IsActive = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsIsolated":
						instance.IsIsolated = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DeviceLocations":
						instance.DeviceLocations = await reader.ReadAsync<SELVEVIK.RuntimeManagment.Device.Location[]>(ES3UserType_LocationArray.Instance);
						break;
					case "CustomButtons":
						instance.CustomButtons = await reader.ReadAsync<SELVEVIK.RuntimeManagment.InteractionModule.CustomButton[]>();
						break;
					case "HasExtract":
						instance.HasExtract = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ShowMachineIsolateButton":
						instance.ShowMachineIsolateButton = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CoverXrayOnEnter":
						instance.CoverXrayOnEnter = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "HasExplodeAnimation":
						instance.HasExplodeAnimation = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsolateOnEnter":
						instance.IsolateOnEnter = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ExplodeState":
						instance.ExplodeState = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "MainLocation":
						instance.MainLocation = await reader.ReadAsync<SELVEVIK.RuntimeManagment.Device.Location>(ES3UserType_Location.Instance);
						break;
					case "DeviceMaterialManager":
						// Written by reference but read through
						// ES3UserType_MaterialManager.Instance, so that serializer must exist by
						// load time.
						instance.DeviceMaterialManager = await reader.ReadAsync<SELVEVIK.Generic.MaterialManager>(ES3UserType_MaterialManager.Instance);
						break;
					case "InteractionModule":
						instance.InteractionModule = await reader.ReadAsync<SELVEVIK.RuntimeManagment.InteractionModule>();
						break;
					default:
						// Keys no longer handled by this switch are skipped, so the rest of the
						// Device still loads.
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Blocking twin of ReadComponentAsync. Any key that is added or renamed has to be changed
		/// here, in the async switch, in WriteComponent and in the attribute list together.
		/// </summary>
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "DeviceName":
						instance.DeviceName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "DeviceElements":
						instance.DeviceElements = reader.Read<System.Collections.Generic.List<UnityEngine.GameObject>>(ES3Type_GameObjectList.Instance);
						break;
					case "DisableChildren":
						instance.DisableChildren = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DeviceCompenents":
						instance.DeviceCompenents = reader.Read<SELVEVIK.RuntimeManagment.Device.DeviceCompenent[]>();
						break;
					case "SubDevices":
						instance.SubDevices = reader.Read<System.Collections.Generic.List<SELVEVIK.RuntimeManagment.Device>>();
						break;
					case "IsActive":
						instance.IsActive = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsIsolated":
						instance.IsIsolated = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DeviceLocations":
						instance.DeviceLocations = reader.Read<SELVEVIK.RuntimeManagment.Device.Location[]>(ES3UserType_LocationArray.Instance);
						break;
					case "CustomButtons":
						instance.CustomButtons = reader.Read<SELVEVIK.RuntimeManagment.InteractionModule.CustomButton[]>();
						break;
					case "HasExtract":
						instance.HasExtract = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ShowMachineIsolateButton":
						instance.ShowMachineIsolateButton = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CoverXrayOnEnter":
						instance.CoverXrayOnEnter = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "HasExplodeAnimation":
						instance.HasExplodeAnimation = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsolateOnEnter":
						instance.IsolateOnEnter = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ExplodeState":
						instance.ExplodeState = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "MainLocation":
						instance.MainLocation = reader.Read<SELVEVIK.RuntimeManagment.Device.Location>(ES3UserType_Location.Instance);
						break;
					case "DeviceMaterialManager":
						instance.DeviceMaterialManager = reader.Read<SELVEVIK.Generic.MaterialManager>(ES3UserType_MaterialManager.Instance);
						break;
					case "InteractionModule":
						instance.InteractionModule = reader.Read<SELVEVIK.RuntimeManagment.InteractionModule>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_DeviceArray : ES3ArrayType
	{
	    public static ES3Type Instance;
		/// <summary>
		/// Built on ES3UserType_Device.Instance, which is null unless a ES3UserType_Device has been
		/// constructed before this.
		/// </summary>
		public ES3UserType_DeviceArray() : base(typeof(SELVEVIK.RuntimeManagment.Device[]), ES3UserType_Device.Instance)
		{
			Instance = this; 
		}
	}
}
