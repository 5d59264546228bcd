/*
 * Saves and loads Frontline.Modules.WELSANIA.EnvironmentSettingsData, a plain object holding fog,
 * skybox and lightmap settings, through ES3, and registers an array type for it. Because it is not
 * a component, the ReadObject overloads that take no obj argument first create a new instance.
 * They then hand it to the overloads that fill fields from the keys found in the stored data.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] { "UseFog", "FogColor", "FogDensity", "SkyBoxMaterial", "LightmapData" })]
	public class ES3UserType_EnvironmentSettingsData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_EnvironmentSettingsData() : base(typeof(Frontline.Modules.WELSANIA.EnvironmentSettingsData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (Frontline.Modules.WELSANIA.EnvironmentSettingsData)obj;
			
			writer.WriteProperty("UseFog", instance.UseFog, ES3Type_bool.Instance);
			writer.WriteProperty("FogColor", instance.FogColor, ES3Type_Color.Instance);
			writer.WriteProperty("FogDensity", instance.FogDensity, ES3Type_float.Instance);
			// The skybox material is written as a reference; both readers pass
			// ES3Type_Material.Instance when reading it back.
			writer.WritePropertyByRef("SkyBoxMaterial", instance.SkyBoxMaterial);
			// The ES3Type for LightmapData[] is obtained from ES3TypeMgr at write time rather than
			// from a static Instance field.
			writer.WriteProperty("LightmapData", instance.LightmapData, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.LightmapData[]), true));
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (Frontline.Modules.WELSANIA.EnvironmentSettingsData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "UseFog":
						instance.UseFog = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "FogColor":
						instance.FogColor = await reader.ReadAsync<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "FogDensity":
						instance.FogDensity = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "SkyBoxMaterial":
						instance.SkyBoxMaterial = await reader.ReadAsync<UnityEngine.Material>(ES3Type_Material.Instance);
						break;
					case "LightmapData":
						// No ES3Type is passed here, so the reader resolves one from the generic
						// argument LightmapData[].
						instance.LightmapData = await reader.ReadAsync<UnityEngine.LightmapData[]>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		// Creates a fresh instance and fills it, so fields whose keys are absent keep the values a
		// newly constructed EnvironmentSettingsData has.
		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new Frontline.Modules.WELSANIA.EnvironmentSettingsData();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		// Mirrors ReadObjectAsync key for key; both must change together with WriteObject.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (Frontline.Modules.WELSANIA.EnvironmentSettingsData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "UseFog":
						instance.UseFog = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "FogColor":
						instance.FogColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "FogDensity":
						instance.FogDensity = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "SkyBoxMaterial":
						instance.SkyBoxMaterial = reader.Read<UnityEngine.Material>(ES3Type_Material.Instance);
						break;
					case "LightmapData":
						instance.LightmapData = reader.Read<UnityEngine.LightmapData[]>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		// Synchronous counterpart of the UniTask overload above: a new instance, filled by
		// ReadObject(reader, obj).
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new Frontline.Modules.WELSANIA.EnvironmentSettingsData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_EnvironmentSettingsDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type comes from ES3UserType_EnvironmentSettingsData.Instance, which is null
		/// until that type's constructor has run.
		/// </summary>
		public ES3UserType_EnvironmentSettingsDataArray() : base(typeof(Frontline.Modules.WELSANIA.EnvironmentSettingsData[]), ES3UserType_EnvironmentSettingsData.Instance)
		{
			Instance = this;
		}
	}
}
