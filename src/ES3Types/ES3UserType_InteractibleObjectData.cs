/*
 * Saves and loads InteractibleObjectData, the data InteractableObjectHolder keeps under
 * ThisInteractableObject, as ten named properties. Strings hold the identifier, name, number,
 * extra information and search text, bools hold the flags, and ints hold MeshId and
 * sonsWithPartNumber. WriteObject stores every field inline with the built-in string, bool and int
 * serializers, with no by-reference members. Loading matches names in a switch, so property order
 * in the save does not matter. The creating read methods build a new object and pass it to the
 * filling ones, in both sync and async forms.
 */
using UnityEngine;
using System;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// The names here, the names WriteObject writes and the case labels below must stay identical.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("GameobjectGUID","Name","Number","IsSparePart","AdditionalInformation","HasMesh","MeshId","HasPartName","sonsWithPartNumber","searchField")]
	public class ES3UserType_InteractibleObjectData : ES3ObjectType
	{
		/// <summary>
		/// Assigned in the constructor. The array serializer at the end of this file reads it when
		/// it is built.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_InteractibleObjectData() : base(typeof(SELVEVIK.Tools.InteractableObject.InteractibleObjectData)){ Instance = this; priority = 1;}

		/// <summary>
		/// These names are the keys used on load. Renaming one here without renaming its case below
		/// makes that field fall into the default case on load, so it keeps its prior value.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.Tools.InteractableObject.InteractibleObjectData)obj;
			
			writer.WriteProperty("GameobjectGUID", instance.GameobjectGUID, ES3Type_string.Instance);
			writer.WriteProperty("Name", instance.Name, ES3Type_string.Instance);
			writer.WriteProperty("Number", instance.Number, ES3Type_string.Instance);
			writer.WriteProperty("IsSparePart", instance.IsSparePart, ES3Type_bool.Instance);
			writer.WriteProperty("AdditionalInformation", instance.AdditionalInformation, ES3Type_string.Instance);
			writer.WriteProperty("HasMesh", instance.HasMesh, ES3Type_bool.Instance);
			writer.WriteProperty("MeshId", instance.MeshId, ES3Type_int.Instance);
			writer.WriteProperty("HasPartName", instance.HasPartName, ES3Type_bool.Instance);
			writer.WriteProperty("sonsWithPartNumber", instance.sonsWithPartNumber, ES3Type_int.Instance);
			writer.WriteProperty("searchField", instance.searchField, ES3Type_string.Instance);
		}

		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			// The parameterless constructor supplies the values for any field not found in the
			// save.
			var instance = new SELVEVIK.Tools.InteractableObject.InteractibleObjectData();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		/// <summary>
		/// For example, a save holding only Name and MeshId=7 sets just those two fields.
		/// GameobjectGUID, Number and the other fields keep whatever the object already had.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Tools.InteractableObject.InteractibleObjectData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "GameobjectGUID":
						instance.GameobjectGUID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "Name":
						instance.Name = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "Number":
						instance.Number = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "IsSparePart":
						instance.IsSparePart = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AdditionalInformation":
						instance.AdditionalInformation = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "HasMesh":
						instance.HasMesh = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "MeshId":
						instance.MeshId = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "HasPartName":
						instance.HasPartName = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "sonsWithPartNumber":
						instance.sonsWithPartNumber = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "searchField":
						instance.searchField = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					// Unknown names, such as a field no longer on the type, are skipped rather
					// than stopping the load.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Async twin of the filling reader above, awaiting each read. Any new field needs a case
		/// in both.
		/// </summary>
		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Tools.InteractableObject.InteractibleObjectData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "GameobjectGUID":
						instance.GameobjectGUID = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "Name":
						instance.Name = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "Number":
						instance.Number = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "IsSparePart":
						instance.IsSparePart = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AdditionalInformation":
						instance.AdditionalInformation = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "HasMesh":
						instance.HasMesh = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "MeshId":
						instance.MeshId = await reader.ReadAsync<System.Int32>(ES3Type_int.Instance);
						break;
					case "HasPartName":
						instance.HasPartName = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "sonsWithPartNumber":
						instance.sonsWithPartNumber = await reader.ReadAsync<System.Int32>(ES3Type_int.Instance);
						break;
					case "searchField":
						instance.searchField = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Synchronous creating read: it makes a new object and then runs the filling overload on
		/// it.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.Tools.InteractableObject.InteractibleObjectData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	/// <summary>
	/// The element serializer is taken from ES3UserType_InteractibleObjectData.Instance when this
	/// array type is constructed, so that serializer must exist first.
	/// </summary>
	public class ES3UserType_InteractibleObjectDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_InteractibleObjectDataArray() : base(typeof(SELVEVIK.Tools.InteractableObject.InteractibleObjectData[]), ES3UserType_InteractibleObjectData.Instance)
		{
			Instance = this;
		}
	}
}
