/*
 * Serializes a ZeroStateManager component for Easy Save, writing eight instance members, two
 * static members of ZeroStateManager and one private list, and restoring them by name in a sync
 * and an async reader. ActiveZeroStateManager and ParticaleShaderRef are saved from the class
 * rather than the instance, so each saved component stores the statics' values at save time.
 * Loading any one of these components overwrites those statics for the whole class. Unknown names
 * are skipped, and names absent from the data leave members unchanged.
 */
using ES3Internal;
using Cysharp.Threading.Tasks;

#pragma warning disable 414
namespace ES3Types
{
	/// <summary>
	/// Names listed here must match the strings used by the writer and both readers;
	/// HideInPartsCatalog is written before the static references, which works because reading
	/// matches by name, not position.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("AllChildInteractableObject", 
		                    "relativeGuids", 
		                    "ResetOnStart", 
		                    "AddDefaultScriptsOnStart",
		                    "DoChangeStateForMR",
		                    "CollidersAdded",
		                    "AllRenderrMats", 
		                    "ActiveZeroStateManager",
		                    "ParticaleShaderRef"
		                    , "skinnedMeshRenderersDT"
							,"HideInPartsCatalog")]
	public class ES3UserType_ZeroStateManager : ES3ComponentType
	{
		/// <summary>
		/// Holds the most recently constructed instance; the readers pass it to read
		/// ActiveZeroStateManager, and the array type takes it as its element type.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_ZeroStateManager() : base(typeof(SELVEVIK.Managers.ZeroStateManager)){ Instance = this; priority = 1; }


		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (SELVEVIK.Managers.ZeroStateManager)obj;
			
			writer.WriteProperty("AllChildInteractableObject", instance.AllChildInteractableObject, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<SELVEVIK.Tools.InteractableObject>), true));
			writer.WriteProperty("relativeGuids", instance.relativeGuids, ES3Type_bool.Instance);
			writer.WriteProperty("ResetOnStart", instance.ResetOnStart, ES3Type_bool.Instance);
			writer.WriteProperty("AddDefaultScriptsOnStart", instance.AddDefaultScriptsOnStart, ES3Type_bool.Instance);
			writer.WriteProperty("DoChangeStateForMR", instance.DoChangeStateForMR, ES3Type_bool.Instance);
			writer.WriteProperty("CollidersAdded", instance.CollidersAdded, ES3Type_bool.Instance);
			writer.WriteProperty("AllRenderrMats", instance.AllRenderrMats, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::System.Collections.Generic.List<UnityEngine.Material>), true));
			writer.WriteProperty("HideInPartsCatalog", instance.HideInPartsCatalog, ES3Type_bool.Instance);
			// Both statics are written by reference rather than by value; the readers resolve them
			// through this type and through ES3Type_Shader.
			writer.WritePropertyByRef("ActiveZeroStateManager", SELVEVIK.Managers.ZeroStateManager.ActiveZeroStateManager);
			writer.WritePropertyByRef("ParticaleShaderRef", SELVEVIK.Managers.ZeroStateManager.ParticaleShaderRef);
			// skinnedMeshRenderersDT is not reachable as a member here, so it is written by name
			// through WritePrivateField on the instance.
			writer.WritePrivateField("skinnedMeshRenderersDT", instance);
		}

		/// <summary>
		/// Async mirror of ReadComponent; each value is awaited before the next name is read, so
		/// reads follow the saved order.
		/// </summary>
		protected override async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Managers.ZeroStateManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "AllChildInteractableObject":
						instance.AllChildInteractableObject = await reader.ReadAsync<global::System.Collections.Generic.List<SELVEVIK.Tools.InteractableObject>>();
						break;
					case "relativeGuids":
						instance.relativeGuids = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ResetOnStart":
						instance.ResetOnStart = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AddDefaultScriptsOnStart":
						instance.AddDefaultScriptsOnStart = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoChangeStateForMR":
						instance.DoChangeStateForMR = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CollidersAdded":
						instance.CollidersAdded = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AllRenderrMats":
						instance.AllRenderrMats = await reader.ReadAsync<global::System.Collections.Generic.List<UnityEngine.Material>>();
						break;
					case "ActiveZeroStateManager":
						// This assigns the static, so the last component loaded decides
						// ActiveZeroStateManager for the whole class; the value is read with this
						// same ES3 type through Instance.
						SELVEVIK.Managers.ZeroStateManager.ActiveZeroStateManager = await reader.ReadAsync<SELVEVIK.Managers.ZeroStateManager>(Instance);
						break;
					case "ParticaleShaderRef":
						SELVEVIK.Managers.ZeroStateManager.ParticaleShaderRef = await reader.ReadAsync<UnityEngine.Shader>(ES3Type_Shader.Instance);
						break;
					case "skinnedMeshRenderersDT":
						// SetPrivateField returns an object that replaces instance, so every case
						// after this one writes to that returned object.
						instance = (SELVEVIK.Managers.ZeroStateManager)reader.SetPrivateField("skinnedMeshRenderersDT", await reader.ReadAsync<global::System.Collections.Generic.List<UnityEngine.SkinnedMeshRenderer>>(), instance);
						break;
					case "HideInPartsCatalog":
						instance.HideInPartsCatalog = await reader.ReadAsync<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Synchronous reader whose cases match ReadComponentAsync one for one; keep both in step
		/// when adding or renaming members.
		/// </summary>
		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (SELVEVIK.Managers.ZeroStateManager)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "AllChildInteractableObject":
						instance.AllChildInteractableObject = reader.Read<System.Collections.Generic.List<SELVEVIK.Tools.InteractableObject>>();
						break;
					case "relativeGuids":
						instance.relativeGuids = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "ResetOnStart":
						instance.ResetOnStart = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AddDefaultScriptsOnStart":
						instance.AddDefaultScriptsOnStart = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "DoChangeStateForMR":
						instance.DoChangeStateForMR = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "CollidersAdded":
						instance.CollidersAdded = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "AllRenderrMats":
						instance.AllRenderrMats = reader.Read<System.Collections.Generic.List<UnityEngine.Material>>();
						break;
					case "ActiveZeroStateManager":
						SELVEVIK.Managers.ZeroStateManager.ActiveZeroStateManager = reader.Read<SELVEVIK.Managers.ZeroStateManager>(Instance);
						break;
					case "ParticaleShaderRef":
						 SELVEVIK.Managers.ZeroStateManager.ParticaleShaderRef = reader.Read<UnityEngine.Shader>(ES3Type_Shader.Instance);
						break;
					case "skinnedMeshRenderersDT":
						 instance = (SELVEVIK.Managers.ZeroStateManager)reader.SetPrivateField("skinnedMeshRenderersDT", reader.Read<System.Collections.Generic.List<UnityEngine.SkinnedMeshRenderer>>(), instance);
						break;
					case "HideInPartsCatalog":
						instance.HideInPartsCatalog = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					// Skip consumes the value of an unknown name so the next property name lines
					// up.
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	/// <summary>
	/// Array type for ZeroStateManager[]; it takes ES3UserType_ZeroStateManager.Instance at
	/// construction, so its element type is set only if that type was constructed first.
	/// </summary>
	public class ES3UserType_ZeroStateManagerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ZeroStateManagerArray() : base(typeof(SELVEVIK.Managers.ZeroStateManager[]), ES3UserType_ZeroStateManager.Instance)
		{
			Instance = this;
		}
	}
}
#pragma warning restore 414
