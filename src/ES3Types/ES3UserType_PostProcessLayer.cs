/*
 * Saves and restores the settings of a PostProcessLayer component as nine named properties, and
 * provides the matching array serializer. WriteComponent writes each field under a fixed key. It
 * uses the built-in serializers for the two flags and the LayerMask, a by-reference write for the
 * volume trigger, and serializers from the type manager for the antialiasing mode and the four
 * nested effect settings. ReadComponentAsync and ReadComponent mirror each other and fill an
 * existing component that the caller passes in. The key strings in the attribute, the writer and
 * both read switches must stay identical.
 */
using UnityEngine;
using System;
using ES3Internal;
using UnityEngine.Scripting;
using UnityEngine.Rendering.PostProcessing;

namespace ES3Types
{
	/// <summary>
	/// Preserve stops Unity's code stripping from removing this class; the attribute array names
	/// the properties this serializer handles.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[] {"volumeTrigger","volumeLayer","stopNaNPropagation","finalBlitToCameraTarget","antialiasingMode","temporalAntialiasing","subpixelMorphologicalAntialiasing","fastApproximateAntialiasing","fog"})]
	public class ES3UserType_PostProcessLayer : ES3ComponentType
	{
		// Assigned in the constructor and read by ES3UserType_PostProcessLayerArray.
		public static ES3Type Instance = null;

		public ES3UserType_PostProcessLayer() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessLayer))
		{
			Instance = this;
			// Sets the serializer's inherited priority field, not a component setting.
			priority = 1;
		}

		
		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessLayer)obj;
			
			// The only property here written by reference rather than by value.
			writer.WritePropertyByRef("volumeTrigger", instance.volumeTrigger);
			writer.WriteProperty("volumeLayer", instance.volumeLayer, ES3Type_LayerMask.Instance);
			writer.WriteProperty("stopNaNPropagation", instance.stopNaNPropagation, ES3Type_bool.Instance);
			writer.WriteProperty("finalBlitToCameraTarget", instance.finalBlitToCameraTarget, ES3Type_bool.Instance);
			// The enum and the four nested settings objects have no fixed serializer in this file,
			// so one is obtained from the type manager by their declared type.
			writer.WriteProperty("antialiasingMode", instance.antialiasingMode, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing), true));
			writer.WriteProperty("temporalAntialiasing", instance.temporalAntialiasing, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.PostProcessing.TemporalAntialiasing), true));
			writer.WriteProperty("subpixelMorphologicalAntialiasing", instance.subpixelMorphologicalAntialiasing, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.PostProcessing.SubpixelMorphologicalAntialiasing), true));
			writer.WriteProperty("fastApproximateAntialiasing", instance.fastApproximateAntialiasing, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.PostProcessing.FastApproximateAntialiasing), true));
			writer.WriteProperty("fog", instance.fog, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.Rendering.PostProcessing.Fog), true));
		}

		protected override async Cysharp.Threading.Tasks.UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessLayer)obj;
			// Iterates the keys present in the stored data, so fields are assigned in stored order
			// and missing keys leave the component's current values.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "volumeTrigger":
						instance.volumeTrigger = await reader.ReadAsync<Transform>(ES3Type_Transform.Instance);
						break;
					case "volumeLayer":
						instance.volumeLayer = await reader.ReadAsync<UnityEngine.LayerMask>(ES3Type_LayerMask.Instance);
						break;
					case "stopNaNPropagation":
						instance.stopNaNPropagation = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "finalBlitToCameraTarget":
						instance.finalBlitToCameraTarget = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "antialiasingMode":
						// No serializer is passed for these five reads, so the reader picks one
						// from the generic type argument.
						instance.antialiasingMode = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing>();
						break;
					case "temporalAntialiasing":
						instance.temporalAntialiasing = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.TemporalAntialiasing>();
						break;
					case "subpixelMorphologicalAntialiasing":
						instance.subpixelMorphologicalAntialiasing = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.SubpixelMorphologicalAntialiasing>();
						break;
					case "fastApproximateAntialiasing":
						instance.fastApproximateAntialiasing = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.FastApproximateAntialiasing>();
						break;
					case "fog":
						instance.fog = await reader.ReadAsync<UnityEngine.Rendering.PostProcessing.Fog>();
						break;
					// Skipping consumes an unknown key's value so the next key lines up, which
					// lets data with extra properties still load.
					default:
						reader.Skip();
						break;
				}
			}
		}

		// Synchronous twin of ReadComponentAsync; any key added or renamed there must be changed
		// here too.
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.Rendering.PostProcessing.PostProcessLayer)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "volumeTrigger":
						instance.volumeTrigger = reader.Read<Transform>(ES3Type_Transform.Instance);
						break;
					case "volumeLayer":
						instance.volumeLayer = reader.Read<UnityEngine.LayerMask>(ES3Type_LayerMask.Instance);
						break;
					case "stopNaNPropagation":
						instance.stopNaNPropagation = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "finalBlitToCameraTarget":
						instance.finalBlitToCameraTarget = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "antialiasingMode":
						instance.antialiasingMode = reader.Read<UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing>();
						break;
					case "temporalAntialiasing":
						instance.temporalAntialiasing = reader.Read<UnityEngine.Rendering.PostProcessing.TemporalAntialiasing>();
						break;
					case "subpixelMorphologicalAntialiasing":
						instance.subpixelMorphologicalAntialiasing = reader.Read<UnityEngine.Rendering.PostProcessing.SubpixelMorphologicalAntialiasing>();
						break;
					case "fastApproximateAntialiasing":
						instance.fastApproximateAntialiasing = reader.Read<UnityEngine.Rendering.PostProcessing.FastApproximateAntialiasing>();
						break;
					case "fog":
						instance.fog = reader.Read<UnityEngine.Rendering.PostProcessing.Fog>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}

	public class ES3UserType_PostProcessLayerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Requires ES3UserType_PostProcessLayer to be constructed first, because its Instance is
		/// read here and is null before that.
		/// </summary>
		public ES3UserType_PostProcessLayerArray() : base(typeof(UnityEngine.Rendering.PostProcessing.PostProcessLayer[]), ES3UserType_PostProcessLayer.Instance)
		{
			Instance = this;
		}
	}
}
