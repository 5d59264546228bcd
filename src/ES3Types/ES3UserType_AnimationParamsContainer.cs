/*
 * Saves and loads the three float speed settings of an AnimationParamsContainer, writing each
 * under a fixed key and reading back whichever keys are present, in stored order. The key strings
 * in WriteObject, in both read switches and in the attribute have to stay identical, or saved
 * values fall through to Skip and the members keep their defaults. Loading without a target builds
 * a new container and fills it through the two-argument overload; the async and sync versions do
 * the same work.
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
	[ES3PropertiesAttribute("StartingSpeed", "MinSpeed", "MaxSpeed")]
	public class ES3UserType_AnimationParamsContainer : ES3ObjectType
	{
	    public static ES3Type Instance;

		public ES3UserType_AnimationParamsContainer() : base(typeof(SELVEVIK.UIData.AnimationParamsContainer)){ Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.UIData.AnimationParamsContainer)obj;
			
			writer.WriteProperty("StartingSpeed", instance.StartingSpeed, ES3Type_float.Instance);
			writer.WriteProperty("MinSpeed", instance.MinSpeed, ES3Type_float.Instance);
			writer.WriteProperty("MaxSpeed", instance.MaxSpeed, ES3Type_float.Instance);
		}

		protected override async UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.AnimationParamsContainer)obj;
			// No clamping and no check of StartingSpeed against MinSpeed or MaxSpeed happens here;
			// each value is assigned exactly as stored.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "StartingSpeed":
						instance.StartingSpeed = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "MinSpeed":
						instance.MinSpeed = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "MaxSpeed":
						instance.MaxSpeed = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					default:
						// Unknown keys, such as one left by a renamed field, are stepped over so
						// that the remaining properties are still read in place.
						reader.Skip();
						break;
				}
			}
		}

		protected override async UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.UIData.AnimationParamsContainer();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.AnimationParamsContainer)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "StartingSpeed":
						instance.StartingSpeed = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "MinSpeed":
						instance.MinSpeed = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "MaxSpeed":
						instance.MaxSpeed = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.UIData.AnimationParamsContainer();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_AnimationParamsContainerArray : ES3ArrayType
	{
	    public static ES3Type Instance;
		/// <summary>
		/// Passes ES3UserType_AnimationParamsContainer.Instance as the element type, which is
		/// non-null only once that type's constructor has run.
		/// </summary>
		public ES3UserType_AnimationParamsContainerArray() : base(typeof(SELVEVIK.UIData.AnimationParamsContainer[]), ES3UserType_AnimationParamsContainer.Instance)
		{
			Instance = this; 
		}
	}
}
