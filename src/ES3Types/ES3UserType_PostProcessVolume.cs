/*
 * Saves and restores a PostProcessVolume component's profile links and its blending values, and
 * provides a serializer for PostProcessVolume[]. The two profile fields are written by reference.
 * The flag and the three floats are written by value, each under a fixed key. The async and sync
 * read methods fill an existing volume passed in by the caller. They go through the keys in stored
 * order and skip unknown ones. Keys in the attribute, the writer and both read switches must match
 * exactly.
 */
using UnityEngine;
using System;
using ES3Internal;
using UnityEngine.Scripting;
using UnityEngine.Rendering.PostProcessing;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] {"sharedProfile","isGlobal","blendDistance","weight","priority","profile"})]
	public class ES3UserType_PostProcessVolume : ES3ComponentType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PostProcessVolume() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessVolume))
		{
			Instance = this;
			// This is the serializer's inherited priority, distinct from the volume's own priority
			// value saved below.
			priority = 1;
		}

		
		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessVolume)obj;
			
			// Both sharedProfile and profile are stored as references to PostProcessProfile
			// objects, not as copies of their settings.
			writer.WritePropertyByRef("sharedProfile", instance.sharedProfile);
			writer.WriteProperty("isGlobal", instance.isGlobal, ES3Type_bool.Instance);
			writer.WriteProperty("blendDistance", instance.blendDistance, ES3Type_float.Instance);
			writer.WriteProperty("weight", instance.weight, ES3Type_float.Instance);
			// The volume's priority is a float and is written and read with the float serializer.
			writer.WriteProperty("priority", instance.priority, ES3Type_float.Instance);
			writer.WritePropertyByRef("profile", instance.profile);
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessVolume)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					// Profiles are read by generic type only, leaving the reader to choose the
					// PostProcessProfile serializer.
					case "sharedProfile":
						instance.sharedProfile = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
						break;
					case "isGlobal":
						instance.isGlobal = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "blendDistance":
						instance.blendDistance = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "weight":
						instance.weight = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "priority":
						instance.priority = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "profile":
						instance.profile = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
						break;
					// Skipping consumes the unknown value so the loop lands on the next key;
					// missing keys leave the volume's existing values in place.
					default:
						reader.Skip();
						break;
				}
			}
		}

		// Must mirror ReadComponentAsync case for case, including the key strings.
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessVolume)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "sharedProfile":
						instance.sharedProfile = reader.Read<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
						break;
					case "isGlobal":
						instance.isGlobal = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "blendDistance":
						instance.blendDistance = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "weight":
						instance.weight = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "priority":
						instance.priority = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "profile":
						instance.profile = reader.Read<UnityEngine.Rendering.PostProcessing.PostProcessProfile>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}

	public class ES3UserType_PostProcessVolumeArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Needs ES3UserType_PostProcessVolume constructed earlier, since its Instance is null
		/// until then.
		/// </summary>
		public ES3UserType_PostProcessVolumeArray() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessVolume[]), ES3UserType_PostProcessVolume.Instance)
		{
			Instance = this;
		}
	}
}
