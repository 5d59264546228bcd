/*
 * Saves and loads a SlicerContainer, a plain object rather than a component, with Easy Save 3.
 * Four booleans and three colors are written by value, and the two GameObject fields by reference.
 * Loading matches saved keys by name. The overloads without an object argument build a new
 * SlicerContainer and then fill it through the overloads that take one. Sync and async forms
 * assign the same fields.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using Cysharp.Threading.Tasks;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("interactable", "activeOnStart", "showSections", "customColors", "sectionsColor", "wallsColor", "wallsHoverColor", "target", "startingPos")]
	public class ES3UserType_SlicerContainer : ES3ObjectType
	{
		/// <summary>
		/// Set only by the constructor, so it stays null until this type is created.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_SlicerContainer() : base(typeof(SELVEVIK.UIData.SlicerContainer))
		{ 
			Instance = this;
			priority = 1;
		}

		/// <summary>
		/// Each key written here must match a case label in both ReadObject and ReadObjectAsync;
		/// otherwise its value is skipped on load.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.UIData.SlicerContainer)obj;
			writer.WriteProperty("interactable", instance.interactable, ES3Type_bool.Instance);
			writer.WriteProperty("activeOnStart", instance.activeOnStart, ES3Type_bool.Instance);
			writer.WriteProperty("showSections", instance.showSections, ES3Type_bool.Instance);
			writer.WriteProperty("customColors", instance.customColors, ES3Type_bool.Instance);
			writer.WriteProperty("sectionsColor", instance.sectionsColor, ES3Type_Color.Instance);
			writer.WriteProperty("wallsColor", instance.wallsColor, ES3Type_Color.Instance);
			writer.WriteProperty("wallsHoverColor", instance.wallsHoverColor, ES3Type_Color.Instance);
			// target and startingPos are written by reference, so this entry stores only links to
			// the GameObjects, not their contents.
			writer.WritePropertyByRef("target", instance.target);
			writer.WritePropertyByRef("startingPos", instance.startingPos);
		}

		protected override async UniTask ReadObjectAsync<T>(global::ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.SlicerContainer)obj;
			// Keys are read in saved order and matched by name; a field with no saved key keeps
			// whatever value the object already had.
			foreach(var propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "interactable":
						instance.interactable = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "activeOnStart":
						instance.activeOnStart = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "showSections":
						instance.showSections = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "customColors":
						instance.customColors = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "sectionsColor":
						instance.sectionsColor = await reader.ReadAsync<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "wallsColor":
						instance.wallsColor = await reader.ReadAsync<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "wallsHoverColor":
						instance.wallsHoverColor = await reader.ReadAsync<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "target":
						instance.target = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "startingPos":
						instance.startingPos = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					// Skip consumes the value of an unrecognised key, so the next iteration starts
					// at the following key instead of misreading it.
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Creates the container with its parameterless constructor before filling it, so fields
		/// missing from the save keep that constructor's defaults.
		/// </summary>
		protected override async UniTask<object> ReadObjectAsync<T>(global::ES3Reader reader)
		{
			var instance = new SELVEVIK.UIData.SlicerContainer();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}
		
		/// <summary>
		/// Synchronous twin of the async reader above; both switches must list the same keys and
		/// value types.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.UIData.SlicerContainer)obj;
			foreach(var propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "interactable":
						instance.interactable = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "activeOnStart":
						instance.activeOnStart = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "showSections":
						instance.showSections = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "customColors":
						instance.customColors = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "sectionsColor":
						instance.sectionsColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "wallsColor":
						instance.wallsColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "wallsHoverColor":
						instance.wallsHoverColor = reader.Read<UnityEngine.Color>(ES3Type_Color.Instance);
						break;
					case "target":
						instance.target = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "startingPos":
						instance.startingPos = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Same build-then-fill order as the async overload, used when there is no existing object
		/// to load into.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.UIData.SlicerContainer();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}
}
