/*
 * Saves and loads a SELVEVIK.Tools.InteractableObject component through ES3: its on/off flags,
 * initial transform values, bounds data, start layer, nested ObjectData, tip text and a GameObject
 * that mouse events are forwarded to. WriteComponent writes nineteen keyed properties.
 * ReadComponent and ReadComponentAsync loop over whichever keys are present in the stored data and
 * assign the matching field, leaving fields with absent keys untouched and skipping unknown keys.
 * The nested ObjectData goes through ES3UserType_InteractibleObjectData.Instance, so it relies on
 * that type having been constructed. An array type is registered alongside it, built on this
 * type's static Instance.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] { "IsEnabled", "IsClosedGroup", "DoChangeLayerForCulling", "DoForwardMouseEvents", "ForwardEventTo", "ShowOnPartsList", "InitialScale", "InitialLocalPosition", "InitialLocalRotations", "IsMeshRenderrOn", "BoundsSize", "BoundsCenterDelta", "IsPivotInBounds", "InitialActiveState", "StartLayer", "ObjectData", "relativeGuids", "CanExtract", "tip" })]
	public class ES3UserType_InteractableObject : ES3ComponentType
	{
		// Assigned in the constructor and read by ES3UserType_InteractableObjectArray.
		public static ES3Type Instance;

		public ES3UserType_InteractableObject() : base(typeof(SELVEVIK.Tools.InteractableObject)){ Instance = this; priority = 1;}


		// Writes every listed property unconditionally, in the order of the attribute's name list;
		// the readers do not depend on this order because they switch on the key.
		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.Tools.InteractableObject)obj;
			
			writer.WriteProperty("IsEnabled", instance.IsEnabled, ES3Type_bool.Instance);
			writer.WriteProperty("IsClosedGroup", instance.IsClosedGroup, ES3Type_bool.Instance);
			writer.WriteProperty("DoChangeLayerForCulling", instance.DoChangeLayerForCulling, ES3Type_bool.Instance);
			writer.WriteProperty("DoForwardMouseEvents", instance.DoForwardMouseEvents, ES3Type_bool.Instance);
			// Only a reference to the target GameObject is stored, not the object's own data; the
			// readers bring it back through ES3Type_GameObject.
			writer.WritePropertyByRef("ForwardEventTo", instance.ForwardEventTo);
			writer.WriteProperty("ShowOnPartsList", instance.ShowOnPartsList, ES3Type_bool.Instance);
			// Initial scale, local position and local rotation are each stored as a Vector3; the
			// rotation field is a Vector3, so it is saved as three components, not as a
			// Quaternion.
			writer.WriteProperty("InitialScale", instance.InitialScale, ES3Type_Vector3.Instance);
			writer.WriteProperty("InitialLocalPosition", instance.InitialLocalPosition, ES3Type_Vector3.Instance);
			writer.WriteProperty("InitialLocalRotations", instance.InitialLocalRotations, ES3Type_Vector3.Instance);
			writer.WriteProperty("IsMeshRenderrOn", instance.IsMeshRenderrOn, ES3Type_bool.Instance);
			// BoundsSize is a single float, while BoundsCenterDelta is a full offset vector.
			writer.WriteProperty("BoundsSize", instance.BoundsSize, ES3Type_float.Instance);
			writer.WriteProperty("BoundsCenterDelta", instance.BoundsCenterDelta, ES3Type_Vector3.Instance);
			writer.WriteProperty("IsPivotInBounds", instance.IsPivotInBounds, ES3Type_bool.Instance);
			writer.WriteProperty("InitialActiveState", instance.InitialActiveState, ES3Type_bool.Instance);
			writer.WriteProperty("StartLayer", instance.StartLayer, ES3Type_int.Instance);
			// The nested data is written with its own user type through WriteProperty, not by
			// reference, so its fields are saved as part of this component's entry.
			writer.WriteProperty("ObjectData", instance.ObjectData, ES3UserType_InteractibleObjectData.Instance);
			writer.WriteProperty("relativeGuids", instance.relativeGuids, ES3Type_bool.Instance);
			writer.WriteProperty("CanExtract", instance.CanExtract, ES3Type_bool.Instance);
			writer.WriteProperty("tip", instance.tip, ES3Type_string.Instance);
		}

		// Awaits each property in turn, so the reader advances one stored value per iteration;
		// fields are assigned on the existing component passed in as obj, not on a new one.
		protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Tools.InteractableObject)obj;
			// Iterates only the keys that were actually stored; a property whose key is absent
			// from the data leaves that field at its current value.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "IsEnabled":
						instance.IsEnabled = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsClosedGroup":
						instance.IsClosedGroup = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoChangeLayerForCulling":
						instance.DoChangeLayerForCulling = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoForwardMouseEvents":
						instance.DoForwardMouseEvents = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ForwardEventTo":
						// Reads the forwarded-to target back through ES3Type_GameObject, matching
						// the reference written by WritePropertyByRef.
						instance.ForwardEventTo = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "ShowOnPartsList":
						instance.ShowOnPartsList = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "InitialScale":
						instance.InitialScale = await reader.ReadAsync<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "InitialLocalPosition":
						instance.InitialLocalPosition = await reader.ReadAsync<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "InitialLocalRotations":
						instance.InitialLocalRotations = await reader.ReadAsync<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "IsMeshRenderrOn":
						instance.IsMeshRenderrOn = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BoundsSize":
						instance.BoundsSize = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "BoundsCenterDelta":
						instance.BoundsCenterDelta = await reader.ReadAsync<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "IsPivotInBounds":
						instance.IsPivotInBounds = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "InitialActiveState":
						instance.InitialActiveState = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "StartLayer":
						instance.StartLayer = await reader.ReadAsync<System.Int32>(ES3Type_int.Instance);
						break;
					case "ObjectData":
						// Replaces ObjectData with the value returned by the nested user type,
						// rather than filling the existing one field by field.
						instance.ObjectData = await reader.ReadAsync<SELVEVIK.Tools.InteractableObject.InteractibleObjectData>(ES3UserType_InteractibleObjectData.Instance);
						break;
					case "relativeGuids":
						instance.relativeGuids = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CanExtract":
						instance.CanExtract = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "tip":
						instance.tip = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					default:
						// Unrecognised keys are passed over with Skip, which moves the reader past
						// that value so the next key lines up.
						reader.Skip();
						break;
				}
			}
		}

		// Blocking counterpart of ReadComponentAsync with the same nineteen cases; keep the key
		// strings of both readers, WriteComponent and the attribute identical, since a mismatched
		// key falls into the default case and its value is skipped.
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Tools.InteractableObject)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "IsEnabled":
						instance.IsEnabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsClosedGroup":
						instance.IsClosedGroup = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoChangeLayerForCulling":
						instance.DoChangeLayerForCulling = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoForwardMouseEvents":
						instance.DoForwardMouseEvents = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ForwardEventTo":
						instance.ForwardEventTo = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "ShowOnPartsList":
						instance.ShowOnPartsList = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "InitialScale":
						instance.InitialScale = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "InitialLocalPosition":
						instance.InitialLocalPosition = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "InitialLocalRotations":
						instance.InitialLocalRotations = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "IsMeshRenderrOn":
						instance.IsMeshRenderrOn = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BoundsSize":
						instance.BoundsSize = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "BoundsCenterDelta":
						instance.BoundsCenterDelta = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "IsPivotInBounds":
						instance.IsPivotInBounds = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "InitialActiveState":
						instance.InitialActiveState = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "StartLayer":
						instance.StartLayer = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "ObjectData":
						instance.ObjectData = reader.Read<SELVEVIK.Tools.InteractableObject.InteractibleObjectData>(ES3UserType_InteractibleObjectData.Instance);
						break;
					case "relativeGuids":
						instance.relativeGuids = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CanExtract":
						instance.CanExtract = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "tip":
						instance.tip = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_InteractableObjectArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Uses the component type's Instance as the element type, so
		/// ES3UserType_InteractableObject must be constructed before this constructor runs, or the
		/// element type is null.
		/// </summary>
		public ES3UserType_InteractableObjectArray() : base(typeof(SELVEVIK.Tools.InteractableObject[]), ES3UserType_InteractableObject.Instance)
		{
			Instance = this;
		}
	}
}
