/*
 * Saves and restores a PostProcessProfile asset through its single settings list, and defines the
 * serializer for PostProcessProfile[]. The writer stores the whole list of effect settings under
 * the key "settings", using a serializer that the type manager provides for that list type. Both
 * read methods fill an existing profile given by the caller. They replace its list with the one
 * read and skip any other key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ES3Internal;
using UnityEngine.Scripting;
using UnityEngine.Rendering.PostProcessing;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] {"settings"})]
	public class ES3UserType_PostProcessProfile : ES3ScriptableObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PostProcessProfile() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessProfile))
		{
			Instance = this;
			priority = 1;
		}

		
		protected override void WriteScriptableObject(object obj, ES3Writer writer)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessProfile)obj;
			
			// The lookup uses the declared list type, and that list serializer then handles each
			// PostProcessEffectSettings element.
			writer.WriteProperty("settings", instance.settings, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings>), true));
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadScriptableObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessProfile)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "settings":
						// Assigning replaces the list instead of merging, so effects held before
						// the load are no longer in settings.
						instance.settings = await reader.ReadAsync<System.Collections.Generic.List<UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings>>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		

		protected override void ReadScriptableObject<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessProfile)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "settings":
						// Synchronous mirror of the async case above; keep both in step with the
						// writer's key.
						instance.settings = reader.Read<System.Collections.Generic.List<UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings>>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}

	public class ES3UserType_PostProcessProfileArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Depends on ES3UserType_PostProcessProfile having been constructed first so that its
		/// Instance is not null.
		/// </summary>
		public ES3UserType_PostProcessProfileArray() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessProfile[]), ES3UserType_PostProcessProfile.Instance)
		{
			Instance = this;
		}
	}
}
