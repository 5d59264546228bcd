/*
 * Saves and loads Unity's LightmapData through its private texture fields m_Light, m_Dir and
 * m_ShadowMask, addressed by name rather than through public properties. Writing stores each field
 * by reference. Reading gets a Texture2D and places it back into the named private field. The read
 * methods come in creating and filling forms, each in sync and async versions.
 */
using UnityEngine;
using System;
using ES3Internal;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("m_Light","m_Dir","m_ShadowMask")]
	public class ES3UserType_LightmapData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_LightmapData() : base(typeof(UnityEngine.LightmapData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (UnityEngine.LightmapData)obj;
			
			// Fields are located by these string names, so each must match a private field of
			// LightmapData exactly.
			writer.WritePrivateFieldByRef("m_Light", instance);
			writer.WritePrivateFieldByRef("m_Dir", instance);
			writer.WritePrivateFieldByRef("m_ShadowMask", instance);
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.LightmapData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "m_Light":
						// SetPrivateField returns the object it updated. The result is stored back
						// into instance so the following cases write into that returned object.
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_Light", await reader.ReadAsync<UnityEngine.Texture2D>(), instance);
						break;
					case "m_Dir":
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_Dir", await reader.ReadAsync<UnityEngine.Texture2D>(), instance);
						break;
					case "m_ShadowMask":
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_ShadowMask", await reader.ReadAsync<UnityEngine.Texture2D>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new UnityEngine.LightmapData();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.LightmapData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "m_Light":
						// Texture2D is read without an explicit ES3Type, so its serializer is
						// chosen from the generic type.
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_Light", reader.Read<UnityEngine.Texture2D>(), instance);
						break;
					case "m_Dir":
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_Dir", reader.Read<UnityEngine.Texture2D>(), instance);
						break;
					case "m_ShadowMask":
						instance = (UnityEngine.LightmapData)reader.SetPrivateField("m_ShadowMask", reader.Read<UnityEngine.Texture2D>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new UnityEngine.LightmapData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	/// <summary>
	/// Array serializer built over the value ES3UserType_LightmapData.Instance holds at
	/// construction time, so the element serializer must be constructed first.
	/// </summary>
	public class ES3UserType_LightmapDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_LightmapDataArray() : base(typeof(UnityEngine.LightmapData[]), ES3UserType_LightmapData.Instance)
		{
			Instance = this;
		}
	}
}
