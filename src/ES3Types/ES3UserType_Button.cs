/*
 * Saves and loads a UnityEngine.UI.Button component's click event, navigation, transition,
 * colours, graphic references and interactable and enabled flags. As a component type it never
 * creates a Button; the read methods fill the Button passed in. The write covers most settings
 * twice, first through the private serialized fields and then through the public properties. On
 * load the same value is therefore applied twice, and the entry that comes later in the stored
 * order is the one kept. The graphic and image are written by reference rather than as copies of
 * their data.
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
	[ES3PropertiesAttribute("m_OnClick", "m_Navigation", "m_Transition", "m_Colors", "onClick", "navigation", "transition", "colors", "targetGraphic", "interactable", "image", "enabled", "name")]
	public class ES3UserType_Button : ES3ComponentType
	{
	    public static ES3Type Instance;

		public ES3UserType_Button() : base(typeof(UnityEngine.UI.Button)){ Instance = this; priority = 1;}


		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (UnityEngine.UI.Button)obj;
			
			// Private fields are written before the public properties, so when the data is read
			// back in that order the property setters run last.
			writer.WritePrivateField("m_OnClick", instance);
			writer.WritePrivateField("m_Navigation", instance);
			writer.WritePrivateField("m_Transition", instance);
			writer.WritePrivateField("m_Colors", instance);
			writer.WriteProperty("onClick", instance.onClick, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.UI.Button.ButtonClickedEvent), true));
			writer.WriteProperty("navigation", instance.navigation, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.UI.Navigation), true));
			writer.WriteProperty("transition", instance.transition, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.UI.Selectable.Transition), true));
			writer.WriteProperty("colors", instance.colors, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(UnityEngine.UI.ColorBlock), true));
			// By-reference entries record which Graphic is used, not the Graphic's own contents.
			writer.WritePropertyByRef("targetGraphic", instance.targetGraphic);
			writer.WriteProperty("interactable", instance.interactable, ES3Type_bool.Instance);
			writer.WritePropertyByRef("image", instance.image);
			writer.WriteProperty("enabled", instance.enabled, ES3Type_bool.Instance);
		}

		protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.UI.Button)obj;
			// Any key not handled by the switch is skipped, which leaves that part of the button
			// as it was.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "m_OnClick":
						// SetPrivateField returns the object it wrote into. That result is cast
						// and stored back into instance so that later cases work on the same
						// object.
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_OnClick", await reader.ReadAsync<UnityEngine.UI.Button.ButtonClickedEvent>(), instance);
						break;
					case "m_Navigation":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Navigation", await reader.ReadAsync<UnityEngine.UI.Navigation>(), instance);
						break;
					case "m_Transition":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Transition", await reader.ReadAsync<UnityEngine.UI.Selectable.Transition>(), instance);
						break;
					case "m_Colors":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Colors", await reader.ReadAsync<UnityEngine.UI.ColorBlock>(), instance);
						break;
					case "onClick":
						instance.onClick = await reader.ReadAsync<UnityEngine.UI.Button.ButtonClickedEvent>();
						break;
					case "navigation":
						instance.navigation = await reader.ReadAsync<UnityEngine.UI.Navigation>();
						break;
					case "transition":
						// This case names ES3Type_enum explicitly, while the other value-type
						// cases leave the reader to resolve the serializer from T.
						instance.transition = await reader.ReadAsync<UnityEngine.UI.Selectable.Transition>(ES3Type_enum.Instance);
						break;
					case "colors":
						instance.colors = await reader.ReadAsync<UnityEngine.UI.ColorBlock>();
						break;
					case "targetGraphic":
						instance.targetGraphic = await reader.ReadAsync<UnityEngine.UI.Graphic>();
						break;
					case "interactable":
						instance.interactable = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "image":
						instance.image = await reader.ReadAsync<UnityEngine.UI.Image>(ES3Type_Image.Instance);
						break;
					case "enabled":
						instance.enabled = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Same key handling as ReadComponentAsync, but blocking. A new key must be added to both
		/// switches and to WriteComponent.
		/// </summary>
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (UnityEngine.UI.Button)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "m_OnClick":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_OnClick", reader.Read<UnityEngine.UI.Button.ButtonClickedEvent>(), instance);
						break;
					case "m_Navigation":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Navigation", reader.Read<UnityEngine.UI.Navigation>(), instance);
						break;
					case "m_Transition":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Transition", reader.Read<UnityEngine.UI.Selectable.Transition>(), instance);
						break;
					case "m_Colors":
						instance = (UnityEngine.UI.Button)reader.SetPrivateField("m_Colors", reader.Read<UnityEngine.UI.ColorBlock>(), instance);
						break;
					case "onClick":
						instance.onClick = reader.Read<UnityEngine.UI.Button.ButtonClickedEvent>();
						break;
					case "navigation":
						instance.navigation = reader.Read<UnityEngine.UI.Navigation>();
						break;
					case "transition":
						instance.transition = reader.Read<UnityEngine.UI.Selectable.Transition>(ES3Type_enum.Instance);
						break;
					case "colors":
						instance.colors = reader.Read<UnityEngine.UI.ColorBlock>();
						break;
					case "targetGraphic":
						instance.targetGraphic = reader.Read<UnityEngine.UI.Graphic>();
						break;
					case "interactable":
						instance.interactable = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "image":
						instance.image = reader.Read<UnityEngine.UI.Image>(ES3Type_Image.Instance);
						break;
					case "enabled":
						instance.enabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_ButtonArray : ES3ArrayType
	{
	    public static ES3Type Instance;
		/// <summary>
		/// The element serializer is ES3UserType_Button.Instance, which stays null until a
		/// ES3UserType_Button has been constructed.
		/// </summary>
		public ES3UserType_ButtonArray() : base(typeof(UnityEngine.UI.Button[]), ES3UserType_Button.Instance)
		{
			Instance = this; 
		}
	}
}
