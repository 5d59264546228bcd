/*
 * Saves and loads InteractableObjectHolder objects with Easy Save 3. WriteObject stores thirteen
 * named properties, and the read methods rebuild a holder by matching each stored name in a
 * switch. Each creating read overload, sync or async, makes a fresh holder and hands it to the
 * matching filling overload. The Unity object fields are written by reference.
 * ThisInteractableObject is written through the serializer that ES3TypeMgr holds for
 * InteractibleObjectData. The array class reuses this serializer for each element through the
 * static Instance it sets.
 */
using UnityEngine;
using System;
using ES3Internal;
using static SELVEVIK.InteractableObjectHolder;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;

namespace ES3Types
{
	/// <summary>
	/// Preserve stops Unity's managed code stripping from removing this class. The attribute's name
	/// list matches the names WriteObject writes and the cases read back below.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("Indent","IsOpen","IsVisible","IsHighlighted","IsSelected","IsSelectedForShowInPartsList","IsParentSelected","GameObjectRef","listItemInPartsCatalog","IsInteractable","IsCollapsed","ThisInteractableObject","interactable")]
	public class ES3UserType_InteractableObjectHolder : ES3ObjectType
	{
		/// <summary>
		/// The constructor sets this field, so it stays null until this class has been built once.
		/// The array serializer below reads it, and so do any other serializers that refer to this
		/// type.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_InteractableObjectHolder() : base(typeof(SELVEVIK.InteractableObjectHolder)){ Instance = this; priority = 1;}

		/// <summary>
		/// Properties are written in a fixed order, but readers match them by name, so reordering
		/// these lines does not change how a save loads. A new field needs a write here plus a case
		/// in both ReadObject&lt;T&gt;(reader, obj) and its async twin.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.InteractableObjectHolder)obj;
			
			writer.WriteProperty("Indent", instance.Indent, ES3Type_int.Instance);
			writer.WriteProperty("IsOpen", instance.IsOpen, ES3Type_bool.Instance);
			writer.WriteProperty("IsVisible", instance.IsVisible, ES3Type_bool.Instance);
			writer.WriteProperty("IsHighlighted", instance.IsHighlighted, ES3Type_bool.Instance);
			writer.WriteProperty("IsSelected", instance.IsSelected, ES3Type_bool.Instance);
			writer.WriteProperty("IsSelectedForShowInPartsList", instance.IsSelectedForShowInPartsList, ES3Type_bool.Instance);
			writer.WriteProperty("IsParentSelected", instance.IsParentSelected, ES3Type_bool.Instance);
			// GameObjectRef, listItemInPartsCatalog and interactable are written by reference
			// rather than serialized field by field.
			writer.WritePropertyByRef("GameObjectRef", instance.GameObjectRef);
			writer.WritePropertyByRef("listItemInPartsCatalog", instance.listItemInPartsCatalog);
			writer.WriteProperty("IsInteractable", instance.IsInteractable, ES3Type_bool.Instance);
			writer.WriteProperty("IsCollapsed", instance.IsCollapsed, ES3Type_bool.Instance);
			// This serializer is fetched from ES3TypeMgr, or created if missing, on every write
			// rather than taken from a static Instance.
			writer.WriteProperty("ThisInteractableObject", instance.ThisInteractableObject, ES3TypeMgr.GetOrCreateES3Type(typeof(SELVEVIK.Tools.InteractableObject.InteractibleObjectData), true));
			writer.WritePropertyByRef("interactable", instance.interactable);
		}

		/// <summary>
		/// This is the async form of the creating read. It builds an empty holder with the
		/// parameterless constructor and awaits the filling overload, so fields absent from the
		/// save keep their constructor defaults.
		/// </summary>
		protected override async Cysharp.Threading.Tasks.UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.InteractableObjectHolder();
			await ReadObjectAsync<T>(reader, instance);
			return instance;
		}

		/// <summary>
		/// Fills an existing holder from whatever properties the save holds, in stored order. For
		/// example, a save holding only Indent=2 and an unknown name Extra sets Indent to 2, skips
		/// Extra and leaves the other twelve fields unchanged.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.InteractableObjectHolder)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Indent":
						instance.Indent = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "IsOpen":
						instance.IsOpen = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsVisible":
						instance.IsVisible = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsHighlighted":
						instance.IsHighlighted = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSelected":
						instance.IsSelected = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSelectedForShowInPartsList":
						instance.IsSelectedForShowInPartsList = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsParentSelected":
						instance.IsParentSelected = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "GameObjectRef":
						instance.GameObjectRef = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "listItemInPartsCatalog":
						// No ES3Type is passed here, so the serializer comes from the generic
						// argument SceneObjectListItem.
						instance.listItemInPartsCatalog = reader.Read<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
						break;
					case "IsInteractable":
						instance.IsInteractable = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsCollapsed":
						instance.IsCollapsed = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ThisInteractableObject":
						instance.ThisInteractableObject = reader.Read<SELVEVIK.Tools.InteractableObject.InteractibleObjectData>();
						break;
					case "interactable":
						// This read relies on ES3UserType_InteractableObject.Instance having been
						// set by that serializer's constructor before it runs.
						instance.interactable = reader.Read<SELVEVIK.Tools.InteractableObject>(ES3UserType_InteractableObject.Instance);
						break;
					default:
						// Skipping consumes the value under an unknown name, so the loop moves on
						// to the next property instead of misreading leftover data.
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Mirrors the synchronous filling reader case for case, awaiting each read. Both switches
		/// must be edited together, or sync and async loads will set different fields.
		/// </summary>
		protected override async Cysharp.Threading.Tasks.UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.InteractableObjectHolder)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Indent":
						instance.Indent = await reader.ReadAsync<System.Int32>(ES3Type_int.Instance);
						break;
					case "IsOpen":
						instance.IsOpen = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsVisible":
						instance.IsVisible = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsHighlighted":
						instance.IsHighlighted = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSelected":
						instance.IsSelected = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSelectedForShowInPartsList":
						instance.IsSelectedForShowInPartsList = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsParentSelected":
						instance.IsParentSelected = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "GameObjectRef":
						instance.GameObjectRef = await reader.ReadAsync<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
						break;
					case "listItemInPartsCatalog":
						instance.listItemInPartsCatalog = await reader.ReadAsync<SELVEVIK.Lists.SceneObjects.SceneObjectListItem>();
						break;
					case "IsInteractable":
						instance.IsInteractable = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsCollapsed":
						instance.IsCollapsed = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ThisInteractableObject":
						instance.ThisInteractableObject = await reader.ReadAsync<SELVEVIK.Tools.InteractableObject.InteractibleObjectData>();
						break;
					case "interactable":
						instance.interactable = await reader.ReadAsync<SELVEVIK.Tools.InteractableObject>(ES3UserType_InteractableObject.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Creates the holder and then delegates to the filling overload, which does all the
		/// reading. T is only passed on.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new SELVEVIK.InteractableObjectHolder();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	/// <summary>
	/// Serializes InteractableObjectHolder[] by handing each element to the holder serializer.
	/// </summary>
	public class ES3UserType_InteractableObjectHolderArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The value of ES3UserType_InteractableObjectHolder.Instance is captured at this moment.
		/// The holder serializer must therefore be constructed first, or the base receives null as
		/// the element type.
		/// </summary>
		public ES3UserType_InteractableObjectHolderArray() : base(typeof(SELVEVIK.InteractableObjectHolder[]), ES3UserType_InteractableObjectHolder.Instance)
		{
			Instance = this;
		}
	}
}
