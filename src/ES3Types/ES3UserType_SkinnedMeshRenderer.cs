using System;
using UnityEngine;
using ES3Internal;

namespace ES3Types
{
/// <summary>
/// Kept by the Unity linker because the save system creates this type by reflection, never through
/// a direct call in code. The array type reads its Instance.
/// </summary>
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("sharedMesh", "bones", "rootBone", "sharedMaterials", "enabled")]
public class ES3UserType_SkinnedMeshRenderer : ES3ComponentType
{
	public static ES3Type Instance = null;

	public ES3UserType_SkinnedMeshRenderer() : base(typeof(UnityEngine.SkinnedMeshRenderer))
	{
		Instance = this;
		priority = 1;
	}


	/// <summary>
	/// The mesh, bones and materials are written by reference, so on load they link to the objects
	/// the save system's reference manager knows and are not copied.
	/// </summary>
	protected override void WriteComponent(object obj, ES3Writer writer)
	{
		var instance = (UnityEngine.SkinnedMeshRenderer)obj;

		writer.WritePropertyByRef("sharedMesh", instance.sharedMesh);
		writer.WriteProperty("bones", instance.bones, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Transform[]), true));
		writer.WritePropertyByRef("rootBone", instance.rootBone);
		writer.WriteProperty("sharedMaterials", instance.sharedMaterials, ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Material[]), true));
		// "enabled" is written last, so every other setting is applied before the renderer is
		// switched on or off.
		writer.WriteProperty("enabled", instance.enabled, ES3Type_bool.Instance);
	}

	protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
	{
		var instance = (UnityEngine.SkinnedMeshRenderer)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{
				case "sharedMesh":
					instance.sharedMesh = await reader.ReadAsync<UnityEngine.Mesh>();
					break;
				case "bones":
					instance.bones = await reader.ReadAsync<UnityEngine.Transform[]>();
					break;
				case "rootBone":
					instance.rootBone = await reader.ReadAsync<UnityEngine.Transform>();
					break;
				case "sharedMaterials":
					instance.sharedMaterials = await reader.ReadAsync<UnityEngine.Material[]>();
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

	protected override void ReadComponent<T>(ES3Reader reader, object obj)
	{
		var instance = (UnityEngine.SkinnedMeshRenderer)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{
				case "sharedMesh":
					instance.sharedMesh = reader.Read<UnityEngine.Mesh>();
					break;
				case "bones":
					instance.bones = reader.Read<UnityEngine.Transform[]>();
					break;
				case "rootBone":
					instance.rootBone = reader.Read<UnityEngine.Transform>();
					break;
				case "sharedMaterials":
					instance.sharedMaterials = reader.Read<UnityEngine.Material[]>();
					break;
				case "enabled":
					instance.enabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}
}
}
