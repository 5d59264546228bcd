/*
 * Serializes a UIData component for Easy Save: WriteComponent writes fifteen named properties, and
 * the sync and async readers restore them by name. Reading walks the property names present in the
 * saved data and assigns each known one to the component. Properties missing from the data leave
 * the component's current values untouched. The static Instance fields link the types, since the
 * array type below takes ES3UserType_UIData.Instance as its element type when it is constructed.
 */
using ES3Internal;
using Cysharp.Threading.Tasks;

#pragma warning disable 414
namespace ES3Types
{
	/// <summary>
	/// The property list names the members this type handles, and the writer follows its order; any
	/// name added here also needs a write call and a case in both readers.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("SceneData", "MenuData", "MetadataParams", "AnimationParams", "ShowIsolateButton", "slicer", "DefaultTrackingMode", "EnableVROnMobile", "OverrideXRMaterial", "AllVirtualRoomLibItems", "ForcePlacementOnStart", "IsSitePrep", "ModelItemLibrary", "InventoryItems", "SceneHighlightColorz")]
	public class ES3UserType_UIData : ES3ComponentType
	{
		/// <summary>
		/// Holds the most recently constructed instance; the array type reads it as its element
		/// type, so it stays null until this constructor has run.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_UIData() : base(typeof(global::SELVEVIK.UIData)){ Instance = this; priority = 1; }


		/// <summary>
		/// Writes all fifteen properties on each save, in the same order as the attribute list.
		/// </summary>
		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (global::SELVEVIK.UIData)obj;
			
			writer.WriteProperty("SceneData", instance.SceneData, ES3UserType_SceneDataContainer.Instance);
			// Members without a dedicated static user type are resolved through ES3TypeMgr when
			// writing; the matching read cases pass no type and leave the reader to resolve it
			// from the generic argument.
			writer.WriteProperty("MenuData", instance.MenuData, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::SELVEVIK.UIData.MenuDataContainer), true));
			writer.WriteProperty("MetadataParams", instance.MetadataParams, ES3UserType_MetadataParamsContainer.Instance);
			writer.WriteProperty("AnimationParams", instance.AnimationParams, ES3UserType_AnimationParamsContainer.Instance);
			writer.WriteProperty("ShowIsolateButton", instance.ShowIsolateButton, ES3Type_bool.Instance);
			writer.WriteProperty("slicer", instance.slicer, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::SELVEVIK.UIData.SlicerData), true));
			writer.WriteProperty("DefaultTrackingMode", instance.DefaultTrackingMode, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::SELVEVIK.RuntimeManagment.VR.ARTrackingMode), true));
			writer.WriteProperty("EnableVROnMobile", instance.EnableVROnMobile, ES3Type_bool.Instance);
			// The material is written by reference rather than by value; the read cases name
			// ES3Type_Material explicitly.
			writer.WritePropertyByRef("OverrideXRMaterial", instance.OverrideXRMaterial);
			writer.WriteProperty("AllVirtualRoomLibItems", instance.AllVirtualRoomLibItems, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<global::VirtualRoomLibItem>), true));
			writer.WriteProperty("ForcePlacementOnStart", instance.ForcePlacementOnStart, ES3Type_bool.Instance);
			writer.WriteProperty("IsSitePrep", instance.IsSitePrep, ES3Type_bool.Instance);
			writer.WriteProperty("ModelItemLibrary", instance.ModelItemLibrary, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<global::VirtualRoomLibItemGroup>), true));
			writer.WriteProperty("InventoryItems", instance.InventoryItems, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<global::InventoryItemData>), true));
			writer.WriteProperty("SceneHighlightColorz", instance.SceneHighlightColorz, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::SELVEVIK.UIData.HighlightColors), true));
		}

		/// <summary>
		/// Async counterpart of ReadComponent with the same cases; each value is awaited before the
		/// next name is taken, so properties are read strictly in saved order.
		/// </summary>
		protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (global::SELVEVIK.UIData)obj;
			// Names arrive in saved order, which need not match the write order, because matching
			// is by an exact, case-sensitive string. If a member is renamed in the attribute and
			// the writer, older saves fall to the default branch for it and leave that member
			// unchanged.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{ 
					
					case "SceneData":
						// SceneData, MetadataParams and AnimationParams are read through the same
						// dedicated user types used when writing.
						instance.SceneData = await reader.ReadAsync<global::SELVEVIK.UIData.SceneDataContainer>(ES3UserType_SceneDataContainer.Instance);
						break;
					case "MenuData":
						// No ES3 type is passed, so the reader resolves one from the generic type
						// argument, matching the GetOrCreateES3Type lookup on the write side.
						instance.MenuData = await reader.ReadAsync<global::SELVEVIK.UIData.MenuDataContainer>();
						break;
					case "MetadataParams":
						instance.MetadataParams = await reader.ReadAsync<global::SELVEVIK.UIData.MetadataParamsContainer>(ES3UserType_MetadataParamsContainer.Instance);
						break;
					case "AnimationParams":
						instance.AnimationParams = await reader.ReadAsync<global::SELVEVIK.UIData.AnimationParamsContainer>(ES3UserType_AnimationParamsContainer.Instance);
						break;
					case "ShowIsolateButton":
						instance.ShowIsolateButton = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "slicer":
						instance.slicer = await reader.ReadAsync<global::SELVEVIK.UIData.SlicerData>();
						break;
					case "DefaultTrackingMode":
						instance.DefaultTrackingMode = await reader.ReadAsync<global::SELVEVIK.RuntimeManagment.VR.ARTrackingMode>();
						break;
					case "EnableVROnMobile":
						instance.EnableVROnMobile = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "OverrideXRMaterial":
						instance.OverrideXRMaterial = await reader.ReadAsync<UnityEngine.Material>(ES3Type_Material.Instance);
						break;
					case "AllVirtualRoomLibItems":
						instance.AllVirtualRoomLibItems = await reader.ReadAsync<global::System.Collections.Generic.List<global::VirtualRoomLibItem>>();
						break;
					case "ForcePlacementOnStart":
						instance.ForcePlacementOnStart = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSitePrep":
						instance.IsSitePrep = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ModelItemLibrary":
						instance.ModelItemLibrary = await reader.ReadAsync<global::System.Collections.Generic.List<global::VirtualRoomLibItemGroup>>();
						break;
					case "InventoryItems":
						instance.InventoryItems = await reader.ReadAsync<global::System.Collections.Generic.List<global::InventoryItemData>>();
						break;
					case "SceneHighlightColorz":
						instance.SceneHighlightColorz = await reader.ReadAsync<global::SELVEVIK.UIData.HighlightColors>();
						break;
					// Skip consumes the value of an unknown name so the reader lines up with the
					// next property name; without it the following reads would start inside that
					// value.
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Synchronous reader whose cases mirror ReadComponentAsync one for one, so a change to
		/// either must be repeated in the other.
		/// </summary>
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (global::SELVEVIK.UIData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "SceneData":
						instance.SceneData = reader.Read<global::SELVEVIK.UIData.SceneDataContainer>(ES3UserType_SceneDataContainer.Instance);
						break;
					case "MenuData":
						instance.MenuData = reader.Read<global::SELVEVIK.UIData.MenuDataContainer>();
						break;
					case "MetadataParams":
						instance.MetadataParams = reader.Read<global::SELVEVIK.UIData.MetadataParamsContainer>(ES3UserType_MetadataParamsContainer.Instance);
						break;
					case "AnimationParams":
						instance.AnimationParams = reader.Read<global::SELVEVIK.UIData.AnimationParamsContainer>(ES3UserType_AnimationParamsContainer.Instance);
						break;
					case "ShowIsolateButton":
						instance.ShowIsolateButton = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "slicer":
						instance.slicer = reader.Read<global::SELVEVIK.UIData.SlicerData>();
						break;
					case "DefaultTrackingMode":
						instance.DefaultTrackingMode = reader.Read<global::SELVEVIK.RuntimeManagment.VR.ARTrackingMode>();
						break;
					case "EnableVROnMobile":
						instance.EnableVROnMobile = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "OverrideXRMaterial":
						instance.OverrideXRMaterial = reader.Read<UnityEngine.Material>(ES3Type_Material.Instance);
						break;
					case "AllVirtualRoomLibItems":
						instance.AllVirtualRoomLibItems = reader.Read<System.Collections.Generic.List<global::VirtualRoomLibItem>>();
						break;
					case "ForcePlacementOnStart":
						instance.ForcePlacementOnStart = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSitePrep":
						instance.IsSitePrep = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ModelItemLibrary":
						instance.ModelItemLibrary = reader.Read<System.Collections.Generic.List<global::VirtualRoomLibItemGroup>>();
						break;
					case "InventoryItems":
						instance.InventoryItems = reader.Read<System.Collections.Generic.List<global::InventoryItemData>>();
						break;
					case "SceneHighlightColorz":
						instance.SceneHighlightColorz = reader.Read<global::SELVEVIK.UIData.HighlightColors>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	/// <summary>
	/// Easy Save array type for UIData[]; its element type is whatever ES3UserType_UIData.Instance
	/// holds when this constructor runs, so ES3UserType_UIData has to be constructed first for the
	/// element type to be set.
	/// </summary>
	public class ES3UserType_UIDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_UIDataArray() : base(typeof(global::SELVEVIK.UIData[]), ES3UserType_UIData.Instance)
		{
			Instance = this;
		}
	}
}
#pragma warning restore 414
