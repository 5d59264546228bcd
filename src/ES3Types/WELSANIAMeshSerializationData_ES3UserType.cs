/*
 * Saves and loads a WELSANIAMeshSerializationData, a list of MeshEntry values plus a list of scene
 * materials, through ES3 as a plain ES3Type. Unlike the keyed readers above, Read and ReadAsync
 * build a new instance and read the two properties in a fixed sequence, so their order must match
 * Write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] { "meshEntries", "AllSceneMaterialsList" })]
	public class ES3UserType_WELSANIAMeshSerializationData : ES3Type
	{
		// Stays null until the constructor runs; the array type below captures it at construction.
		public static ES3Type Instance = null;

		public ES3UserType_WELSANIAMeshSerializationData() : base(typeof(global::WELSANIAMeshSerializationData)){Instance = this; priority = 1;}


		public override void Write(object obj, ES3Writer writer)
		{
			var instance = (global::WELSANIAMeshSerializationData)obj;
			
			// Both list ES3Types are fetched from ES3TypeMgr on every write and read rather than
			// being cached in fields.
			writer.WriteProperty("meshEntries", instance.meshEntries, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::MeshEntry>), true));
			writer.WriteProperty("AllSceneMaterialsList", instance.AllSceneMaterialsList, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.Material>), true));
		}

		public override async Cysharp.Threading.Tasks.UniTask<object> ReadAsync<T>(ES3Reader reader)
		{
			global::WELSANIAMeshSerializationData instance = new global::WELSANIAMeshSerializationData();
			// meshEntries is read first and AllSceneMaterialsList second, one after another,
			// matching the order in which Write emitted them rather than switching on the key.
			instance.meshEntries = await reader.ReadPropertyAsync<System.Collections.Generic.List<global::MeshEntry>>(ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::MeshEntry>), true));
			instance.AllSceneMaterialsList = await reader.ReadPropertyAsync<System.Collections.Generic.List<UnityEngine.Material>>(ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.Material>), true));
			return instance;
		}
		public override object Read<T>(ES3Reader reader)
		{
			var instance = new global::WELSANIAMeshSerializationData();
			// Same sequence as ReadAsync; reordering the properties here, in ReadAsync or in Write
			// stops them from lining up with stored data.
			instance.meshEntries = reader.ReadProperty<System.Collections.Generic.List<global::MeshEntry>>(ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::MeshEntry>), true));
			instance.AllSceneMaterialsList = reader.ReadProperty<System.Collections.Generic.List<UnityEngine.Material>>(ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.Material>), true));

			return instance;
		}
	}


	public class ES3UserType_WELSANIAMeshSerializationDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_WELSANIAMeshSerializationDataArray() : base(typeof(global::WELSANIAMeshSerializationData[]), ES3UserType_WELSANIAMeshSerializationData.Instance)
		{
			Instance = this;
		}
	}
}
