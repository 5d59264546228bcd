/*
 * Saves and loads ARLicense objects for Easy Save 3: WriteObject stores four values under fixed
 * keys, and the read methods walk the stored keys and assign each one back onto an ARLicense,
 * skipping any key they do not recognise. The one-argument read overloads create a new ARLicense
 * and pass it to the two-argument overloads that fill an existing object. The synchronous and
 * UniTask-based async paths mirror each other, so a change to one has to be made in the other. The
 * companion array type takes the element type's static Instance, so the element type has to be
 * constructed first.
 */
using System;
using ES3Internal;
using UnityEngine;
using Cysharp.Threading.Tasks;

/// <summary>
/// Warning: Changing the Types namespace, class name or script file name may result in previously serialized data not being recognised when loading it.
/// </summary>
namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("DeviceType", "XMLValue", "CreateTime", "LicenseAsXML")]
	public class ES3UserType_ARLicense : ES3ObjectType
	{
	    /// <summary>
	    /// Set by the constructor, so it holds the most recently constructed instance and stays
	    /// null until one is built.
	    /// </summary>
	    public static ES3Type Instance;

		public ES3UserType_ARLicense() : base(typeof(ARLicense)){ Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (ARLicense)obj;
			
			writer.WriteProperty("DeviceType", instance.DeviceType, ES3Type_string.Instance);
			writer.WriteProperty("XMLValue", instance.XMLValue, ES3Type_string.Instance);
			writer.WriteProperty("CreateTime", instance.CreateTime, ES3Type_DateTime.Instance);
			// Unlike the other three entries, no ES3Type is passed here, so the writer has to
			// choose the serializer for the XmlDocument itself.
			writer.WriteProperty("LicenseAsXML", instance.LicenseAsXML);
		}

		protected override async UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (ARLicense)obj;
			// Properties arrive in the order they were stored, not the order of this switch. A key
			// missing from the data leaves that member at whatever value the new ARLicense already
			// had.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "DeviceType":
						instance.DeviceType = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "XMLValue":
						instance.XMLValue = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "CreateTime":
						instance.CreateTime = await reader.ReadAsync<System.DateTime>(ES3Type_DateTime.Instance);
						break;
					case "LicenseAsXML":
						instance.LicenseAsXML = await reader.ReadAsync<System.Xml.XmlDocument>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override async UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new ARLicense();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (ARLicense)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "DeviceType":
						instance.DeviceType = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "XMLValue":
						instance.XMLValue = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "CreateTime":
						instance.CreateTime = reader.Read<System.DateTime>(ES3Type_DateTime.Instance);
						break;
					case "LicenseAsXML":
						instance.LicenseAsXML = reader.Read<System.Xml.XmlDocument>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new ARLicense();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_ARLicenseArray : ES3ArrayType
	{
	    public static ES3Type Instance;
		/// <summary>
		/// If ES3UserType_ARLicense has not been constructed yet, its Instance is still null and
		/// null is passed as the element type.
		/// </summary>
		public ES3UserType_ARLicenseArray() : base(typeof(ARLicense[]), ES3UserType_ARLicense.Instance)
		{
			Instance = this; 
		}
	}
}
