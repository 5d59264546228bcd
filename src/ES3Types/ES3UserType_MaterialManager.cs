using ES3Internal;
using Cysharp.Threading.Tasks;

#pragma warning disable 414
namespace ES3Types
{
	/// <summary>
	/// The x-ray settings of a MaterialManager: its public fields. Device reads its
	/// DeviceMaterialManager through this type.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("Materials", "TakeAllMaterialsFromFilterList", "GameObjectsFilter", "turnCollidersOff", "Alpha", "StartOnXray", "SetToRenderQueue")]
	public class ES3UserType_MaterialManager : ES3ComponentType
	{
		public static ES3Type Instance = null;

		public ES3UserType_MaterialManager() : base(typeof(SELVEVIK.Generic.MaterialManager)){ Instance = this; priority = 1; }


		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.Generic.MaterialManager)obj;
			
			writer.WriteProperty("Materials", instance.Materials, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<UnityEngine.Material>), true));
			writer.WriteProperty("TakeAllMaterialsFromFilterList", instance.TakeAllMaterialsFromFilterList, ES3Type_bool.Instance);
			writer.WriteProperty("GameObjectsFilter", instance.GameObjectsFilter, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<UnityEngine.GameObject>), true));
			writer.WriteProperty("turnCollidersOff", instance.turnCollidersOff, ES3Type_bool.Instance);
			writer.WriteProperty("Alpha", instance.Alpha, ES3Type_float.Instance);
			writer.WriteProperty("StartOnXray", instance.StartOnXray, ES3Type_bool.Instance);
			writer.WriteProperty("SetToRenderQueue", instance.SetToRenderQueue, ES3Type_int.Instance);
		}

		protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Generic.MaterialManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Materials":
						instance.Materials = await reader.ReadAsync<global::System.Collections.Generic.List<UnityEngine.Material>>();
						break;
					case "TakeAllMaterialsFromFilterList":
						instance.TakeAllMaterialsFromFilterList = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "GameObjectsFilter":
						instance.GameObjectsFilter = await reader.ReadAsync<global::System.Collections.Generic.List<UnityEngine.GameObject>>();
						break;
					case "turnCollidersOff":
						instance.turnCollidersOff = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "Alpha":
						instance.Alpha = await reader.ReadAsync<System.Single>(ES3Type_float.Instance);
						break;
					case "StartOnXray":
						instance.StartOnXray = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "SetToRenderQueue":
						instance.SetToRenderQueue = await reader.ReadAsync<System.Int32>(ES3Type_int.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Synchronous twin of ReadComponentAsync; both must handle the same keys.
		/// </summary>
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Generic.MaterialManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "Materials":
						instance.Materials = reader.Read<global::System.Collections.Generic.List<UnityEngine.Material>>();
						break;
					case "TakeAllMaterialsFromFilterList":
						instance.TakeAllMaterialsFromFilterList = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "GameObjectsFilter":
						instance.GameObjectsFilter = reader.Read<global::System.Collections.Generic.List<UnityEngine.GameObject>>();
						break;
					case "turnCollidersOff":
						instance.turnCollidersOff = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "Alpha":
						instance.Alpha = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "StartOnXray":
						instance.StartOnXray = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "SetToRenderQueue":
						instance.SetToRenderQueue = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3UserType_MaterialManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_MaterialManagerArray() : base(typeof(SELVEVIK.Generic.MaterialManager[]), ES3UserType_MaterialManager.Instance)
		{
			Instance = this;
		}
	}
}
#pragma warning restore 414
