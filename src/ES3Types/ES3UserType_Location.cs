/*
 * Saves and loads Location objects, each holding a name, two GameObject anchors called Position
 * and VRPosition, and two floats, ZDistance and CameraSpeedTime. WriteObject stores the name and
 * floats inline and the two GameObjects by reference. The readers fill fields by matching stored
 * names and skip unknown ones. The creating read methods build a new Location and delegate to the
 * filling ones, and the array class reuses this serializer for each element.
 */
using UnityEngine;
using System;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// The names listed here are the same keys WriteObject writes and the switch cases read.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("Name","Position","ZDistance","CameraSpeedTime","VRPosition")]
	public class ES3UserType_Location : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_Location() : base(typeof(SELVEVIK.RuntimeManagment.Device.Location)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device.Location)obj;
			
			writer.WriteProperty("Name", instance.Name, ES3Type_string.Instance);
			// Position and VRPosition are written as references and read back through
			// ES3Type_GameObject.
			writer.WritePropertyByRef("Position", instance.Position);
			writer.WriteProperty("ZDistance", instance.ZDistance, ES3Type_float.Instance);
			writer.WriteProperty("CameraSpeedTime", instance.CameraSpeedTime, ES3Type_float.Instance);
			writer.WritePropertyByRef("VRPosition", instance.VRPosition);
		}

		/// <summary>
		/// For example, a save with only Name and ZDistance=5.5 sets just those two fields.
		/// Position, VRPosition and CameraSpeedTime keep the values the passed Location already
		/// held.
		/// </summary>
		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device.Location)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Name":
						instance.Name = await reader.ReadAsync<System.String>(ES3Type_string.Instance);
						break;
					case "Position":
						instance.Position = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "ZDistance":
						instance.ZDistance = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "CameraSpeedTime":
						instance.CameraSpeedTime = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "VRPosition":
						instance.VRPosition = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.RuntimeManagment.Device.Location();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		/// <summary>
		/// Same switch as the async reader above, with blocking reads. Edit the two together.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.RuntimeManagment.Device.Location)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Name":
						instance.Name = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "Position":
						instance.Position = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "ZDistance":
						instance.ZDistance = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "CameraSpeedTime":
						instance.CameraSpeedTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "VRPosition":
						instance.VRPosition = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					// Consumes the value of any name that matches no field, so the reader stays
					// positioned on the next property.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.RuntimeManagment.Device.Location();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_LocationArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes the value ES3UserType_Location.Instance holds right now, so the Location
		/// serializer must be constructed before this one.
		/// </summary>
		public ES3UserType_LocationArray() : base(typeof(SELVEVIK.RuntimeManagment.Device.Location[]), ES3UserType_Location.Instance)
		{
			Instance = this;
		}
	}
}
