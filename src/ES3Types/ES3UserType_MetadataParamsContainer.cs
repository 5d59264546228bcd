/*
 * Saves MetadataParamsContainer objects as two named string properties and loads them back, with
 * matching sync and async paths. WriteObject writes the keys "MetadataParamName" and
 * "MetadataParamNumber". Both fill-in read methods walk the keys found in the stored data, assign
 * the matching field and skip any other key. The overloads that take only a reader create a new
 * container and pass it to the fill-in method. The array serializer for MetadataParamsContainer[]
 * uses the element serializer's static Instance, so that serializer must be constructed first.
 */
using UnityEngine;
using System;
using ES3Internal;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] {"MetadataParamName","MetadataParamNumber"})]
	public class ES3UserType_MetadataParamsContainer : ES3ObjectType
	{
		// Set by the constructor and null until then; the array serializer below reads it.
		public static ES3Type Instance = null;

		public ES3UserType_MetadataParamsContainer() : base(typeof(SELVEVIK.UIData.MetadataParamsContainer))
		{
			Instance = this;
			// This sets the serializer's own inherited priority field, not anything on the
			// container.
			priority = 1;
		}

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.UIData.MetadataParamsContainer)obj;
			
			writer.WriteProperty("MetadataParamName", instance.MetadataParamName, ES3Type_string.Instance);
			// Written with the string serializer, so the stored value is text and the read side
			// must use the same type.
			writer.WriteProperty("MetadataParamNumber", instance.MetadataParamNumber, ES3Type_string.Instance);
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.MetadataParamsContainer)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "MetadataParamName":
						instance.MetadataParamName = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "MetadataParamNumber":
						instance.MetadataParamNumber = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					// Skipping consumes the unknown value so the next key lines up; fields whose
					// key is absent keep their current value.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			// Built with the parameterless constructor, so properties missing from the data keep
			// that constructor's defaults.
			var instance = new SELVEVIK.UIData.MetadataParamsContainer();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.MetadataParamsContainer)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "MetadataParamName":
						instance.MetadataParamName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "MetadataParamNumber":
						instance.MetadataParamNumber = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.UIData.MetadataParamsContainer();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_MetadataParamsContainerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Reads the element serializer's Instance when this object is built, so
		/// ES3UserType_MetadataParamsContainer must be constructed before this class.
		/// </summary>
		public ES3UserType_MetadataParamsContainerArray() : base(typeof(SELVEVIK.UIData.MetadataParamsContainer[]), ES3UserType_MetadataParamsContainer.Instance)
		{
			Instance = this;
		}
	}
}
