/*
 * Sets up dynamic culling for the loaded main model. After a scene load, it adds a DC_Controller
 * to the UIData object and registers opaque mesh renderers for full-disable culling. Transparent
 * renderers are moved to other layers instead. It then adds a DC_Camera to the main camera and
 * forwards x-ray and highlight changes to the controller's matching entries. Start and OnEnable
 * remove, then add, SetupScene and DisableDCC on AssetBundleLoader's load-done and close events,
 * so each stays subscribed once; OnDisable removes them. IsRunning blocks a second setup until
 * DisableDCC clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Generic;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Utilities;
using ELVIVEX.AdvancedCullingSystem.Dynamic;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class DCCManager : MonoBehaviour
{
	/// <summary>
	/// When true, Start and OnEnable start setup themselves, provided a digital twin is open and
	/// setup is not already running.
	/// </summary>
	public bool                StartOnPlay = true;
	public DC_Controller       controllerRef;
	public DC_Camera           cameraRef;
	private MeshRenderer[]     renderers;
	/// <summary>
	/// Set only once the setup conditions pass and cleared only by DisableDCC, so SetupScene
	/// ignores calls in between.
	/// </summary>
	public  bool               IsRunning;
	/// <summary>
	/// Copied into the static DC_Controller.CullingLayerMask in Start.
	/// </summary>
	public  LayerMask          CullingLayerMask;
	
	public  bool               wasRegistered = false;

	public void SetupScene()
	{
		// Returning here keeps a second DC_Controller and DC_Camera from being added while one
		// setup is active.
		if (IsRunning) return;
		
		StartCoroutine(SetupSceneIe());
	}

	public IEnumerator SetupSceneIe()
	{
		// Needs a UIData instance with a MainModel and culling v2 turned on; otherwise nothing
		// happens and IsRunning stays false, so a later load event can try again.
		if (SingletonMonoBehavior<global::SELVEVIK.UIData>.Instance && SingletonMonoBehavior<global::SELVEVIK.UIData>.Instance.MainModel 
		                                               && ApplicationConfig.UseCullingV2)
		{
			// Set before the yield, so a SetupScene call that arrives during the wait is ignored.
			IsRunning = true;
			controllerRef = SingletonMonoBehavior<global::SELVEVIK.UIData>.Instance.gameObject.AddComponent<DC_Controller>();
			// ID 0 matches the DC_Controller.GetById(0) lookup used below to register renderers.
			controllerRef.ControllerID        = 0;
			controllerRef.MergeInGroups       = false;
			controllerRef.ObjectsLifetime     = 1.5f;
			controllerRef.SmallObjectsLifetime = 4.0f;
			controllerRef.CellSize            = 0.1f;

			// Renderers are gathered and registered only after this 0.1 second wait that follows
			// adding the controller.
			yield return new WaitForSeconds(0.1f);
			
			renderers = SingletonMonoBehavior<global::SELVEVIK.UIData>.Instance.MainModel.GetComponentsInChildren<MeshRenderer>();

			foreach (var r in renderers)
			{
				if (CheckForTransparentMats(r))
				{
					// Transparent renderers on layer 12 or 13 move to 14 or 15, and any other
					// transparent renderer goes to layer 1; none of them is registered for
					// culling.
					if(r.gameObject.layer == 12 || r.gameObject.layer == 13)
						r.gameObject.layer += 2;
					else
						r.gameObject.layer = 1;

					try
					{
						// Keeps the interactable's StartLayer in step with the layer just
						// assigned.
						InteractableObject interactable = r.gameObject.GetComponent<InteractableObject>();
						if(interactable) interactable.StartLayer = r.gameObject.layer;

					}
					catch (Exception e)
					{
						Debug.LogError(e);
					}
				}
				else
				{
					// Only renderers that fail the transparency check reach the controller.
					DC_Controller.GetById(0).AddObjectForCulling(r,CullingMethod.FullDisable);	
				}
			}
			
			    cameraRef = CameraCache.Main.gameObject.AddComponent<DC_Camera>();

			    // Each event is created when null, so the listener can be attached even if its
			    // owner has not made it yet.
			    if (MaterialManager.OnXrayStateDetailed == null) MaterialManager.OnXrayStateDetailed = new UnityEvent<Collider, bool>();
			    MaterialManager.OnXrayStateDetailed.AddListener(OnXrayStateDetailed);
			    if (XRHighlight.OnHighlightStateDetailed == null) XRHighlight.OnHighlightStateDetailed = new UnityEvent<Collider, bool>();
			    XRHighlight.OnHighlightStateDetailed.AddListener(OnHighlightStateDetailed);
		}
	}

	/// <summary>
	/// True only for a renderer with exactly one shared material whose _Mode float is 3; a renderer
	/// with two materials, both mode 3, still returns false.
	/// </summary>
	public bool CheckForTransparentMats(Renderer r)
	{
		if (r.sharedMaterials.Length == 1 && r.sharedMaterials[0].HasProperty("_Mode"))
		{
			if(r.sharedMaterials[0].GetFloat("_Mode") == 3)
				return true;
		}
		return false;
	}
	
	// re-starting causes problem with nre materials. so disable once to load another scene.
	public void DisableDCC()
	{
		// The x-ray and highlight listeners stay attached, but both handlers test controllerRef,
		// so they do nothing once the destroyed controller compares as false.
		Destroy(controllerRef);
		Destroy(cameraRef);
		
		IsRunning = false;
	}
	
	void OnEnable()
	{
		// Culling still running from before OnDisable gets its x-ray and highlight listeners back;
		// a setup started below adds its own.
		if (IsRunning)
		{
			if (MaterialManager.OnXrayStateDetailed == null) MaterialManager.OnXrayStateDetailed = new UnityEvent<Collider, bool>();
			MaterialManager.OnXrayStateDetailed.RemoveListener(OnXrayStateDetailed);
			MaterialManager.OnXrayStateDetailed.AddListener(OnXrayStateDetailed);
			if (XRHighlight.OnHighlightStateDetailed == null) XRHighlight.OnHighlightStateDetailed = new UnityEvent<Collider, bool>();
			XRHighlight.OnHighlightStateDetailed.RemoveListener(OnHighlightStateDetailed);
			XRHighlight.OnHighlightStateDetailed.AddListener(OnHighlightStateDetailed);
		}

		// Each listener is removed before it is added, so repeated enables leave one subscription
		// each; Register may then start setup.
		if (AssetBundleLoader.Instance)
		{
			AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(SetupScene);
			AssetBundleLoader.Instance.OnLoadSceneDone.AddListener(SetupScene);
			AssetBundleLoader.Instance.OnCloseEvent.RemoveListener(DisableDCC);
			AssetBundleLoader.Instance.OnCloseEvent.AddListener(DisableDCC);
			Register();
		}
	}
	
	private void Register()
	{
		// Same start condition as in Start: auto-start on, not already running, and a digital twin
		// open.
		if(StartOnPlay && !IsRunning && ApplicationConfig.IsDigitalTwinOpen)
			SetupScene();
	}

	private void OnHighlightStateDetailed(Collider col, bool state)
	{
		if (controllerRef)
		{
			// Colliders not known to the controller give null and are ignored.
			controllerRef._hitablesDic.TryGetValue(col, out var c);
			if(c != null) c.SetHighlightState(state);
		}
	}
	
	private void OnXrayStateDetailed(Collider col, bool state)
	{
		if (controllerRef)
		{
			controllerRef._hitablesDic.TryGetValue(col, out var c);
			if (c != null)
			{
				bool issmallobejct = false;
				// Only layers 12 and 13 count as normal objects; a collider on any other layer is
				// passed to the controller as a small object.
				issmallobejct = (col.gameObject.layer != 12 && col.gameObject.layer != 13);
				c.SetXRayState(state,issmallobejct);
			}
		}
	}
	
	public void Start()
	{
		if (AssetBundleLoader.Instance)
		{
			AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(SetupScene);
			AssetBundleLoader.Instance.OnLoadSceneDone.AddListener(SetupScene);
			AssetBundleLoader.Instance.OnCloseEvent.RemoveListener(DisableDCC);
			AssetBundleLoader.Instance.OnCloseEvent.AddListener(DisableDCC);
			
			if(StartOnPlay && !IsRunning && ApplicationConfig.IsDigitalTwinOpen)
				SetupScene();
		}

		// The static mask is assigned even when no AssetBundleLoader exists.
		DC_Controller.CullingLayerMask = CullingLayerMask;
	}

	public void OnDisable()
	{
		wasRegistered = false;
		if (AssetBundleLoader.Instance)
		{
			AssetBundleLoader.Instance.OnLoadSceneDone.RemoveListener(SetupScene);
			AssetBundleLoader.Instance.OnCloseEvent.RemoveListener(DisableDCC);
		}

		// These events may never have been created if setup did not run, hence the null checks.
		if (MaterialManager.OnXrayStateDetailed != null)
		{
			MaterialManager.OnXrayStateDetailed.RemoveListener(OnXrayStateDetailed);
		}
		if (XRHighlight.OnHighlightStateDetailed != null)
		{
			XRHighlight.OnHighlightStateDetailed.RemoveListener(OnHighlightStateDetailed);
		}
	}

	private void Update()
	{
	}
}
