/*
 * Holds a digital twin scene's settings in a singleton and applies them at startup: main model,
 * device, environment, camera dummy, menu, slicer and animation values. OnAwake records the main
 * model's start position and falls back to a ZeroStateManager object when no model is set. It also
 * stops and rewinds every PlayableDirector and publishes the start position to a global scriptable
 * variable. Start waits briefly, applies the loaded procedure's 3D settings and fills the parts
 * catalogue lists; when no RuntimeSceneManager exists, it waits for any model import to finish
 * before instantiating the UI prefab. UIDataUIManager reads the same singleton to fill name texts
 * and logos, attach the procedure camera to the camera dummy, and copy the bundle scene's
 * post-process volume into a new global one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Frontline.ScriptableData;
using SELVEVIK.Runtime.JsonUtils;
using SELVEVIK.Static;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Formatting = Newtonsoft.Json.Formatting;

namespace SELVEVIK
{
	/// <summary>
	/// Other code reaches this component through Instance or the static GetMainModel and
	/// GetEnvironment helpers; those helpers return Option.None when no instance exists.
	/// </summary>
	[System.Serializable]
	public class UIData : SingletonMonoBehavior<UIData>, IOptionalExistenceLifeCycle
	{
		/// <summary>
		/// Scene object references set in the Inspector; OnAwake may fill a missing MainModel with
		/// the active ZeroStateManager's GameObject.
		/// </summary>
		[Serializable]
		public class SceneDataContainer
		{
			[Tooltip("Defines the model object that will be shown in the parts catalogue")]
			public GameObject MainModel;
			[Tooltip("Defines the model object that will be the center of work.")]
			public Device MainDevice;
			[Tooltip("Defines the environment object in the scene, this object will be hidden when the main model is isolated. (e.g when entering AR mode)")]
			public GameObject Environment;
			[Tooltip("The main camera in the scene, animations made on this camera will transfer to procedures, but not other cameras.")]
			public GameObject CameraDummy;

			[Tooltip("Procedure objects will show only while in procedures. ")]
            public GameObject ProcedureObjects;
        }

		/// <summary>
		/// CompanyLogo is cleared in OnAwake and later set from the downloaded sprite by
		/// UIDataUIManager.
		/// </summary>
		[Serializable]
		public class MenuDataContainer
		{
			[Tooltip("Sets the logo in the main menu.")]
			public Sprite CompanyLogo;
			[Tooltip("Sets a background image when selecting procedures in the digital twin.")]
			public Sprite ProcedurePanelCover;
			[Tooltip("Enables the procedure button in the main menu. Without it, access to procedures through the digital twin is disabled.")]
			public bool IsProcedureButtonOn = true;
			
			[HideInInspector] public string MachineName;
		}
		[Serializable]
		public class MetadataParamsContainer
		{
			[Tooltip("Defines which attribute will be shown in the Parts Catalogue.\nWill be taken from a SELVEVIK_Metadata component on objects.")]
			public string MetadataParamName = "";
			[Tooltip("Defines which attribute will be shown in the Parts Catalogue.\nWill be taken from a SELVEVIK_Metadata component on objects.")]
			public string MetadataParamNumber = "";
		}
		[Serializable]
		public class AnimationParamsContainer
		{
			[Tooltip("Changes the default speed of the 'Time' settings under the settings menu in the app.")]
			public float StartingSpeed = 1f;
			[Tooltip("Changes the minimum speed of the 'Time' settings under the settings menu in the app.")]
			public float MinSpeed = 0.1f;
			[Tooltip("Changes the maximum speed of the 'Time' settings under the settings menu in the app.")]
			public float MaxSpeed = 2.1f;
		}
		/// <summary>
		/// Per-slicer settings copied onto a CrossSectionHelper by UIDataUIManager.SetSlicerData;
		/// the colours apply only when customColors is true, and target and startingPos apply only
		/// when they are assigned.
		/// </summary>
		[Serializable]
		public class SlicerContainer
		{
			public bool activeOnStart;
			public bool showSections;

			public bool customColors;
			public bool interactable = true;
			public Color sectionsColor = Color.white;
			public Color wallsColor = new Color(0.717f, 0.673f, 0.673f, 0.1176f);
			public Color wallsHoverColor = new Color(1, 1, 1, 0.208f);
			
			public GameObject target;
			public GameObject startingPos;
		}

		/// <summary>
		/// mainSlicer configures the scene's existing slicer, while each extraSlicers entry yields
		/// a new instance of the cross-section prefab.
		/// </summary>
		[Serializable]
		public class SlicerData
		{
			public SlicerContainer mainSlicer;
			public List<SlicerContainer> extraSlicers;
		}
		
		[Serializable]
		public class HighlightColors
		{
			public Color HighlightColor = new Color(0f,0.68235296f,1f,1f);
			public Color ActiveColor = new Color(0.07450981f,1f,0.0f,1f);
		}
		
		
		public SceneDataContainer SceneData;
		public MenuDataContainer MenuData;
		public MetadataParamsContainer MetadataParams;
		public AnimationParamsContainer AnimationParams;
		[HeaderAttribute("Main Menu Settings")]
		[Tooltip("Show an isolate button to toggle between visibility of the environment.")]
		public bool ShowIsolateButton;

		[HideInInspector]
		public SlicerData slicer;

		/// <summary>
		/// FormerlySerializedAs lets Unity load values saved under the old field name into this
		/// field.
		/// </summary>
		[HeaderAttribute("Scene Behavior Settings")]
        	[FormerlySerializedAs("DefaulTrackingMode")]
        	[HeaderAttribute("AR/VR Settings")]
        public ARTrackingMode DefaultTrackingMode = ARTrackingMode.Object;

		[HideInInspector]
		public bool EnableVROnMobile;
		[FormerlySerializedAs("OverrideXRMateril")] public Material OverrideXRMaterial;
		
		#region Add to Sdk
        [HideInInspector]
        public List<VirtualRoomLibItem> AllVirtualRoomLibItems = new List<VirtualRoomLibItem>();
        [HideInInspector]
        public bool ForcePlacementOnStart = true; 
        public List<VirtualRoomLibItemGroup> ModelItemLibrary = new List<VirtualRoomLibItemGroup>();
        #endregion
        
        [HideInInspector] public List<InventoryItemData> InventoryItems = new List<InventoryItemData>();

        public HighlightColors SceneHighlightColorz;
        /// <summary>
        /// Not saved with the scene; it is captured in OnAwake from the main model's world position
        /// and stays Vector3.zero when no model was assigned at that moment.
        /// </summary>
        [System.NonSerialized]
        public Vector3 MainModelStartPosition;

        [HeaderAttribute("Advanced Settings")]
        public bool IsSitePrep;

        /// <summary>
        /// Static, so SetWaitingForModelState works whether or not an instance exists; only Start's
        /// path without a RuntimeSceneManager waits on it.
        /// </summary>
        private static bool waitingForModelToBeImported;
        
        /// <summary>
        /// Returns the MainModel set in the scene data, or null if none is set.
        /// </summary>
        [HideInInspector]
        public GameObject MainModel => SceneData != null && SceneData.MainModel != null ? SceneData.MainModel : null;

        /// <summary>
        /// Get the main model of the current UIData instance, if one exists.
        /// </summary>
        public static Option<GameObject> GetMainModel()
        {
	        if (!UIData.HasInstance)
	        {
		        return Option.None;
	        }
	        return UIData.Instance.MainModel;
        }
        
        /// <summary>
        /// Returns None when there is no instance, no SceneData or no Environment assigned; Unity's
        /// != null also treats a destroyed object as missing.
        /// </summary>
        public static Option<GameObject> GetEnvironment()
        {
            return UIData.HasInstance && UIData.Instance.SceneData != null && UIData.Instance.SceneData.Environment != null
	            ? UIData.Instance.SceneData.Environment
	            : Option.None;
        }

        /// <summary>
        /// The order matters here: the start position is read before the ZeroStateManager fallback,
        /// so a fallback model leaves MainModelStartPosition at zero.
        /// </summary>
        protected override void OnAwake()
        {
            if (MainModel != null)
            {
                MainModelStartPosition = MainModel.transform.position;
            }

            if (SceneData != null && SceneData.CameraDummy != null)
            {
                // Clearing the tag keeps Camera.main, which looks up the MainCamera tag, from
                // returning the dummy.
                SceneData.CameraDummy.tag = "Untagged";
            }

            // Discards any logo set in the Inspector; SetCompanyLogo assigns the downloaded sprite
            // later, and SetData applies a logo only when one is present.
            MenuData.CompanyLogo = null;
            
            if (SceneData != null && SceneData.MainModel == null)
            {
                // FindObjectOfType without the inactive flag finds only active objects, so
                // MainModel stays null when no active ZeroStateManager exists.
                var zeroState = FindObjectOfType<ZeroStateManager>();
                SceneData.MainModel = zeroState != null ? zeroState.gameObject : null;
            }

            // Passing true includes inactive objects, so every director is stopped, rewound to
            // time 0 and kept from auto-playing when it is enabled later.
            foreach (var directorObj in FindObjectsOfType<PlayableDirector>(true))
            {
	            directorObj.playOnAwake = false;
	            directorObj.Stop();
	            directorObj.time = 0;
            }
            
            // Match runs the first lambda when the variable exists and otherwise logs an error;
            // nothing is thrown.
            GlobalScriptableData.GetScriptableVariable<Vector3>("Main Model Start Position").Match(
                variable =>
                {
	                variable.Value = MainModelStartPosition;
                },
                () => Debug.LogError("Main Model Start Position variable not found"));
        }

        private IEnumerator Start()
        {
	        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the settings would not
	        // be applied.
	        yield return new WaitForSeconds(0.1f);
	        LoadDigitalTwinSettings();
	        
	        #region Add to Sdk
	        // Runs as its own coroutine, so waiting for the catalogue managers does not hold up
	        // the rest of Start.
	        StartCoroutine(SetPartsCatalogLists());
	        #endregion

	        // Without a RuntimeSceneManager, this component spawns the UI itself.
	        if (RuntimeSceneManager.Instance == null)
	        {
		        // Checked once per frame; the wait continues while SetWaitingForModelState(true)
		        // is in effect.
		        yield return new WaitWhile(()=> waitingForModelToBeImported);
		        
		        // Site-prep scenes skip the UI prefab and get the virtual room holder instead.
		        if(UIPrefabHolder.Instance != null && UIPrefabHolder.Instance.UIPrefab != null && !IsSitePrep)
				{
					// Re-evaluated every frame until the active scene counts as an asset-bundle
					// scene.
					yield return new WaitUntil(() => Tools.Functions.IsSceneAssetBundle(SceneManager.GetActiveScene()));
                    GameObject UIPrefab = Instantiate(UIPrefabHolder.Instance.UIPrefab);
                    UIPrefab.name = "Fusion UI & Managers";
                    SetCameraOnStart setCameraOnStart = FindObjectOfType<SetCameraOnStart>();
                    if (setCameraOnStart != null)
                    {
                       setCameraOnStart.IsActive = true;
                    }
                    
				}

		        if (IsSitePrep)
		        {
			        Instantiate(ApplicationConfig.VirutalRoomHolder);
		        }
	        }

	        // Runs on both paths; it expects CameraDummy to be set with a Camera. The dummy stops
	        // rendering but remains the transform target and clip-plane source used by
	        // UIDataUIManager and CopyCameraDummy.
	        SceneData.CameraDummy.GetComponent<Camera>().enabled = false;
	        
	        // Unity's bool check on Material treats unassigned or destroyed as false, so the
	        // default XR highlight material is replaced only when an override is set.
	        if(OverrideXRMaterial)
				XRHighlight.HighlighMaterial = OverrideXRMaterial;
        }

        /// <summary>
        /// Applies the loaded procedure's ThreeDSettings; each value is nullable and overwrites its
        /// target only when present, so missing values keep the authored transforms.
        /// </summary>
        private void LoadDigitalTwinSettings()
        {
	        if (ApplicationConfig.LoadedProcedure == null)
	        {
		        return;
	        }

	        ThreeDSettingsData settings = ApplicationConfig.LoadedProcedure.ThreeDSettings;
	        if (settings == null)
	        {
		        return;
	        }

	        try
	        {
				#region Camera Location

				// A null MainDevice throws here; the catch below logs it, and the model start
				// position block is then skipped as well.
				var location = SceneData.MainDevice.MainLocation;
				var locationGo = location?.Position;

				if (location != null)
				{
					// A missing or destroyed position object skips the transform values, while
					// ZDistance can still be applied.
					if (locationGo)
					{
						if (settings.CameraLocationPosition != null) locationGo.transform.localPosition = settings.CameraLocationPosition.Value;
						if (settings.CameraLocationEuler != null) locationGo.transform.localEulerAngles = settings.CameraLocationEuler.Value;
					}
					if (settings.ZDistance != null) location.ZDistance = settings.ZDistance.Value;
				}

				#endregion

				#region Model Start Position

				if (MainModel != null)
				{
					// Local values, so they are relative to the model's parent.
					if (settings.RootStartPosition != null) MainModel.transform.localPosition = settings.RootStartPosition.Value;
					if (settings.RootStartEuler != null) MainModel.transform.localEulerAngles = settings.RootStartEuler.Value;

					InteractableObject interactableObject;
					if(MainModel.TryGetComponent(out interactableObject))
					{
						// Keeps the InteractableObject's stored initial pose matching the pose
						// just applied.
						if(settings.RootStartPosition != null) interactableObject.InitialLocalPosition = settings.RootStartPosition.Value;
						if (settings.RootStartEuler != null) interactableObject.InitialLocalRotations = settings.RootStartEuler.Value;
					}
				}

				#endregion
			}
	        catch (Exception e)
	        {
				Debug.LogError("Main location not found in scene data. " + e);
	        }
		}

        /// <summary>
        /// Copies the dummy camera's near and far clip planes to the given cameras, or to every
        /// camera FindObjectsOfType returns when none are passed; null entries and the dummy itself
        /// are skipped. For example, with the dummy at near 0.01 and far 500, every other camera
        /// gets that same range.
        /// </summary>
        public void CopyCameraDummy(Camera[] cameras = null)
        {
            if (cameras == null)
            {
                cameras = FindObjectsOfType<Camera>();
            }

            var pivotCam = SceneData.CameraDummy.GetComponent<Camera>();
            foreach (var cam in cameras)
            {
                if (cam == null || cam == pivotCam)
                {
                    continue;
                }

                cam.farClipPlane = pivotCam.farClipPlane;
                cam.nearClipPlane = pivotCam.nearClipPlane;
            }
        }

        private IEnumerator SetPartsCatalogLists()
        {
	        // Polled every frame until the parts menu, Tools.Functions, the scene objects manager
	        // and its loader all exist.
	        yield return new WaitWhile(() => PartsListAndSubsystemsMenu.Instance == null || 
	                             Tools.Functions.instance == null ||
	                             SceneObjectsListManager.Instance == null ||
	                             SceneObjectsListManager.Instance.SceneObjectsLoader == null);
	        
	        // Passes the twin identifier, SceneData.MainModel (possibly the ZeroStateManager
	        // fallback) and the scene objects loader, with null as the fourth argument.
	        yield return PartsCatalogLists.SetAllLists(
		        ApplicationConfig.DigitalTwinIdentifier,
		        SceneData.MainModel, 
		        SceneObjectsListManager.Instance.SceneObjectsLoader,
		        null,
		        CustomInteractionEditor.IsAnimationBuilderRunning);
        }

        /// <summary>
        /// Frees the parts catalogue lists held by PartsCatalogLists and empties InventoryItems.
        /// </summary>
        protected override void ClearOnDestroy()
        {
            PartsCatalogLists.ClearListsFromMemory();
            InventoryItems?.Clear();
        }

		/// <summary>
		/// Does nothing until the scene objects manager and its loader exist; otherwise it asks the
		/// loader to gather all scene managers again.
		/// </summary>
		public void UpdatePartsCatalog()
		{
			if (SceneObjectsListManager.Instance == null || SceneObjectsListManager.Instance.SceneObjectsLoader == null)
			{
				return;
			}
			
			SceneObjectsListManager.Instance.SceneObjectsLoader.GetAllSceneManagers();
		}

		public static void SetWaitingForModelState(bool state)
        {
	        waitingForModelToBeImported = state;
        }
    }

    /// <summary>
    /// Pushes UIData values into the menu UI: name texts, company logos, the procedure camera
    /// attachment and the post-processing copy.
    /// </summary>
    public class UIDataUIManager : SingletonMonoBehavior<UIDataUIManager>, IOptionalExistenceLifeCycle
    {
        /// <summary>
        /// Shared Transform variable; SetData points an AttachToObject on it at the camera dummy.
        /// </summary>
        [UnityEngine.SerializeField]
        private ScriptableVariable<Transform> procedureCameraAttachTransform;
        /// <summary>
        /// Procedure whose WELSANIA value decides whether post-processing is copied.
        /// </summary>
        [UnityEngine.SerializeField] 
        private ScriptableVariable<Data.Procedure> activeDigitalTwin;
        
        public List<TextMeshProUGUI> NameText;
        
        [HideInInspector]
        public UIData UIData;
        public List<UnityEngine.UI.Image> CompanyLogo;
        
        [SerializeField]
        private CrossSectionHelper CrossSectionPrefab;


        /// <summary>
        /// Caches the UIData singleton; SetData, SetCompanyLogo and GetMainDevice return early when
        /// the cache is null.
        /// </summary>
        protected override void OnAwake()
        {
            GetUIData();
        }
        
        IEnumerator Start()
        {
	        // Waits one frame before reading UIData.
	        yield return null;
            if (UIData != null)
            {
                SetModelName();
            }
            
            // The logo download is asynchronous: SetCompanyLogo runs only when a sprite arrives,
            // while Finally runs SetData either way, so names and the camera setup are applied
            // even without a logo.
            NetworkManager.NetworkManager.Instance
	            .GetSpriteFromUrl(ApplicationConfig.LogoPath)
	            .Then(SetCompanyLogo).Finally(SetData);
        }

        private void SetCompanyLogo(Sprite s)
        {
            if (UIData != null)
            {
                UIData.MenuData.CompanyLogo = s;
            }
        }

        public void GetUIData()
        {
            // The field shares its name and type with the class, so UIData.Instance resolves to
            // the static singleton property.
            UIData = UIData.Instance;
            if (!UIData)
            {
                Debug.LogError("No UI Data");
            }
        }
        private void SetModelName()
        {
            foreach (var text in NameText)
            {
                if (text)
                {
                    text.text = ApplicationConfig.DigitalTwinName;
                }
            }
        }
        /// <summary>
        /// Names and logos are applied first, so they are set even when the method returns early
        /// for a missing camera target.
        /// </summary>
        public void SetData()
        {
            if (UIData == null)
            {
                return;
            }
            
            SetModelName();

            if (UIData.MenuData.CompanyLogo != null)
            {
	            foreach (var logo in CompanyLogo)
	            {
		            if (logo)
		            {
			            logo.sprite = UIData.MenuData.CompanyLogo;
		            }
	            }
                
            }

            if (UIData.SceneData.CameraDummy != null)
            {
	            // Only scenes loaded from an asset bundle have their post-processing copied.
	            if (Tools.Functions.IsSceneAssetBundle(gameObject.scene))
	            {
		            CopyPostProcess();
	            }

	            // Without a target transform there is nothing to attach, so the method stops here.
	            if (!procedureCameraAttachTransform.Value)
	            {
		            return;
	            }

	            // StereoTargetEyeMask.None keeps the dummy camera from targeting an XR eye.
	            UIData.SceneData.CameraDummy.GetComponent<Camera>().stereoTargetEye = StereoTargetEyeMask.None;
                // Points the AttachToObject on the procedure camera's object at the dummy's
                // transform.
                procedureCameraAttachTransform.Value.gameObject.AddOrGetComponent<AttachToObject>().AttachedToObject = UIData.SceneData.CameraDummy.transform;
            }
            else
            {
                Debug.LogError("Add a camera dummy object to the scene, and add it to UIData");
            }
        }

        /// <summary>
        /// Applies mainSlicer settings to the scene's existing slicer, then creates one prefab
        /// instance for each extra slicer entry.
        /// </summary>
        void SetSlicers()
        {
            var mainSlicer = RuntimeSceneManager.Instance.mainSlicer;
            
            if (UIData.slicer != null && mainSlicer != null)
            {
                SetSlicerData(mainSlicer,  UIData.slicer.mainSlicer);
            }
            
            foreach (var container in UIData.slicer.extraSlicers)
            {
                var newSlicer = Instantiate(CrossSectionPrefab);
                SetSlicerData(newSlicer, container);
            }
        }

        void SetSlicerData(CrossSectionHelper slicer, UIData.SlicerContainer data)
        {
            slicer.SetInteractable(data.interactable);
            slicer.activateOnStart = data.activeOnStart;
            slicer.showSections = data.showSections;
            
            // A single sections colour is used for all three axes.
            if (data.customColors)
            {
                slicer.xSecClr = data.sectionsColor;
                slicer.ySecClr = data.sectionsColor;
                slicer.zSecClr = data.sectionsColor;
                slicer.wallsColor = data.wallsColor;
                slicer.wallsHoverColor = data.wallsHoverColor;
            }
            
            if (data.target != null)
            {
                slicer.targetModel = data.target;
            }
            if(data.startingPos != null)
            {
                slicer.targetPos = data.startingPos;
            }
            
            // Activated last, so anything the slicer does when enabled sees the configured values.
            slicer.gameObject.SetActive(true);
        }

        public Device GetMainDevice()
        {
	        if (UIData == null)
	        {
		        return null;
	        }
	        
	        return UIData.SceneData.MainDevice;
        }

        /// <summary>
        /// Returns the last volume found in this component's own scene, or null; volumes in other
        /// loaded scenes are ignored, and with two in the scene the one listed last wins.
        /// </summary>
        UnityEngine.Rendering.PostProcessing.PostProcessVolume GetPostProcessVolumeFromAssetBundle()
        {
	        UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume = null;
	        var volumes = FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
	        foreach (var volume in volumes)
	        {
		        if (volume.gameObject.scene == this.gameObject.scene)
		        {
			        postProcessVolume = volume;
		        }
	        }
	        return postProcessVolume;
        }
        
        void CopyPostProcess()
        {
	        UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume = GetPostProcessVolumeFromAssetBundle();
	        if (!CanCopyPostProcessVolume(postProcessVolume))
		        return;

	        GameObject element = new GameObject("newPostProcess");
	        UnityEngine.Rendering.PostProcessing.PostProcessVolume targetPostProcess = element.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
	        if (targetPostProcess == null) return;
	        // Instantiate gives a profile copy whose settings list still points at the original
	        // effect objects. It is cleared and refilled with cloned settings, so the copy shares
	        // no effect objects with the source.
	        targetPostProcess.sharedProfile = Instantiate(postProcessVolume.sharedProfile);
	        targetPostProcess.sharedProfile.settings.Clear();
        
	        foreach (var setting in postProcessVolume.sharedProfile.settings)
	        {
		        var newSetting = Instantiate(setting);
		        HandleAmbientOcclusion(newSetting);
		        targetPostProcess.sharedProfile.AddSettings(newSetting);
	        }
        
	        // The original volume is turned off, so only the copy affects rendering.
	        postProcessVolume.enabled = false;
	        targetPostProcess.enabled = true;
	        // isGlobal makes the volume apply everywhere, with no collider bounds needed.
	        targetPostProcess.isGlobal = true;
        }

        /// <summary>
        /// A copy is made only when the twin counts as created in the SDK and a volume with a
        /// shared profile exists.
        /// </summary>
        bool CanCopyPostProcessVolume(UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume)
        {
	        return IsDigitalTwinCreatedInSdk() && DoesPostProcessVolumeHasSharedProfile(postProcessVolume);
        }

        bool IsDigitalTwinCreatedInSdk()
        {
	        // Counts as created in the SDK when there is no active procedure or its WELSANIA is null.
	        return activeDigitalTwin.Value?.WELSANIA == null;
        }

        static bool DoesPostProcessVolumeHasSharedProfile(UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume)
        {
	        return postProcessVolume != null && postProcessVolume.sharedProfile != null;
        }

        static void HandleAmbientOcclusion(UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings newSetting)
        {
	        
        }
    }
}
