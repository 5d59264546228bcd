/*
 * Saves and loads a DistanceLayerCullingManager component's culling settings and camera links
 * through ES3, and registers an array type for arrays of that component. WriteComponent stores
 * each field under a string key. ReadComponent and ReadComponentAsync walk the keys found in the
 * stored data and assign the matching field, so the key strings in the attribute, the writer and
 * both readers must stay identical. The array type reuses the component type's static Instance,
 * which its constructor sets to itself.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] { "Instance", "CullingDistanceMultiplier", "layersMaxSizes", "layersMaxDistances", "layersIds", "ActiveCamera", "EditorCamera", "IsHeavyModel" })]
	public class ES3UserType_DistanceLayerCullingManager : ES3ComponentType
	{
		// Set by the constructor and read by the array type below, so the component type must be
		// constructed first.
		public static ES3Type Instance;

		public ES3UserType_DistanceLayerCullingManager() : base(typeof(global::DistanceLayerCullingManager)){ Instance = this; priority = 1;}


		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (global::DistanceLayerCullingManager)obj;
			
			// Stores the class-wide static DistanceLayerCullingManager.Instance, not a field of
			// obj, and writes it as a reference rather than as a copy of its fields.
			writer.WritePropertyByRef("Instance", global::DistanceLayerCullingManager.Instance);
			writer.WriteProperty("CullingDistanceMultiplier", instance.CullingDistanceMultiplier, ES3Type_float.Instance);
			writer.WriteProperty("layersMaxSizes", instance.layersMaxSizes, ES3Type_floatArray.Instance);
			writer.WriteProperty("layersMaxDistances", instance.layersMaxDistances, ES3Type_floatArray.Instance);
			writer.WriteProperty("layersIds", instance.layersIds, ES3Type_intArray.Instance);
			// Both cameras are written as references rather than with their own fields.
			writer.WritePropertyByRef("ActiveCamera", instance.ActiveCamera);
			writer.WritePropertyByRef("EditorCamera", instance.EditorCamera);
			writer.WriteProperty("IsHeavyModel", instance.IsHeavyModel, ES3Type_bool.Instance);
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (global::DistanceLayerCullingManager)obj;
			// Only keys present in the stored data are visited, so a field whose key is missing
			// keeps the value the component already had.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Instance":
						// Loading this key overwrites the static Instance for the whole class,
						// whichever component is being read.
						global::DistanceLayerCullingManager.Instance = await reader.ReadAsync<global::DistanceLayerCullingManager>();
						break;
					case "CullingDistanceMultiplier":
						instance.CullingDistanceMultiplier = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "layersMaxSizes":
						instance.layersMaxSizes = await reader.ReadAsync<System.Single[]>(ES3Type_floatArray.Instance);
						break;
					case "layersMaxDistances":
						instance.layersMaxDistances = await reader.ReadAsync<System.Single[]>(ES3Type_floatArray.Instance);
						break;
					case "layersIds":
						instance.layersIds = await reader.ReadAsync<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "ActiveCamera":
						instance.ActiveCamera = await reader.ReadAsync<UnityEngine.Camera>(ES3Type_Camera.Instance);
						break;
					case "EditorCamera":
						instance.EditorCamera = await reader.ReadAsync<UnityEngine.Camera>(ES3Type_Camera.Instance);
						break;
					case "IsHeavyModel":
						instance.IsHeavyModel = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Unknown keys are skipped rather than raising an error, so data carrying
						// extra properties still loads.
						reader.Skip();
						break;
				}
			}
		}

		// Synchronous twin of ReadComponentAsync; any key that is added or renamed must change
		// here, in the async reader and in WriteComponent.
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (global::DistanceLayerCullingManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Instance":
						global::DistanceLayerCullingManager.Instance = reader.Read<global::DistanceLayerCullingManager>();
						break;
					case "CullingDistanceMultiplier":
						instance.CullingDistanceMultiplier = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "layersMaxSizes":
						instance.layersMaxSizes = reader.Read<System.Single[]>(ES3Type_floatArray.Instance);
						break;
					case "layersMaxDistances":
						instance.layersMaxDistances = reader.Read<System.Single[]>(ES3Type_floatArray.Instance);
						break;
					case "layersIds":
						instance.layersIds = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "ActiveCamera":
						instance.ActiveCamera = reader.Read<UnityEngine.Camera>(ES3Type_Camera.Instance);
						break;
					case "EditorCamera":
						instance.EditorCamera = reader.Read<UnityEngine.Camera>(ES3Type_Camera.Instance);
						break;
					case "IsHeavyModel":
						instance.IsHeavyModel = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_DistanceLayerCullingManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes the element type's Instance; if ES3UserType_DistanceLayerCullingManager has not
		/// been constructed yet, that value is still null.
		/// </summary>
		public ES3UserType_DistanceLayerCullingManagerArray() : base(typeof(global::DistanceLayerCullingManager[]), ES3UserType_DistanceLayerCullingManager.Instance)
		{
			Instance = this;
		}
	}
}
