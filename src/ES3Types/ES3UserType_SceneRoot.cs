/*
 * Saves and loads a SceneRoot component with Easy Save 3. The writer stores the bounds-override
 * collider by reference, plus three booleans under fixed keys. The sync and async readers walk the
 * saved keys and assign each known one back onto an existing component. The array type reuses this
 * single-component type as its element serializer.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using Cysharp.Threading.Tasks;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("SceneRootBoundsOverride", "DoAddSpatialAnchor", "DoAttachToSpatialAnchor", "enabled", "name")]
	public class ES3UserType_SceneRoot : ES3ComponentType
	{
		/// <summary>
		/// Set only by the constructor, so it stays null until this type is created; the array type
		/// below reads it.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_SceneRoot() : base(typeof(SELVEVIK.XR.SceneRoot))
		{ 
			Instance = this;
			priority = 1;
		}

		/// <summary>
		/// Each key written here must match a case label in both readers, or its value is skipped
		/// on load.
		/// </summary>
		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.XR.SceneRoot)obj;
			// Written by reference, so this entry holds a link to the collider rather than the
			// collider's own data.
			writer.WritePropertyByRef("SceneRootBoundsOverride", instance.SceneRootBoundsOverride);
			writer.WriteProperty("DoAddSpatialAnchor", instance.DoAddSpatialAnchor, ES3Type_bool.Instance);
			writer.WriteProperty("DoAttachToSpatialAnchor", instance.DoAttachToSpatialAnchor, ES3Type_bool.Instance);
			writer.WriteProperty("enabled", instance.enabled, ES3Type_bool.Instance);
		}

		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.XR.SceneRoot)obj;
			// Keys are matched by name, not position; a field with no saved key keeps its current
			// value.
			foreach(var propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "SceneRootBoundsOverride":
						instance.SceneRootBoundsOverride = reader.Read<UnityEngine.BoxCollider>(ES3Type_BoxCollider.Instance);
						break;
					case "DoAddSpatialAnchor":
						instance.DoAddSpatialAnchor = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoAttachToSpatialAnchor":
						instance.DoAttachToSpatialAnchor = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "enabled":
						instance.enabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					// Skip consumes the value of an unrecognised key, so the next iteration starts
					// at the following key.
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Same key handling as ReadComponent, awaiting each value in turn.
		/// </summary>
		protected override async UniTask ReadComponentAsync<T>(global::ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.XR.SceneRoot)obj;
			foreach(var propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "SceneRootBoundsOverride":
						instance.SceneRootBoundsOverride = await reader.ReadAsync<UnityEngine.BoxCollider>(ES3Type_BoxCollider.Instance);
						break;
					case "DoAddSpatialAnchor":
						instance.DoAddSpatialAnchor = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoAttachToSpatialAnchor":
						instance.DoAttachToSpatialAnchor = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "enabled":
						instance.enabled = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_SceneRootArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Reads ES3UserType_SceneRoot.Instance once, so that type must be constructed first or the
		/// element serializer is null.
		/// </summary>
		public ES3UserType_SceneRootArray() : base(typeof(SELVEVIK.XR.SceneRoot[]), ES3UserType_SceneRoot.Instance)
		{
			Instance = this;
		}
	}
}
