/*
 * Closes the digital twin when the exit event arrives. The event destroys this object, and
 * OnDestroy resets the shared flags and calls CloseDigitalTwin. That method starts Close3DCo on
 * the shared Functions instance rather than on this dying object. The coroutine turns AR off and
 * waits, calls on-close handlers, clears procedure and configuration state, leaves any virtual
 * room, and then unloads the scene or raises the unload-data callback. A static sceneUnloaded
 * handler finishes the cleanup and clears IsClosing3DScene.
 */
using System.Collections;
using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Language = MultiLanguage.Language;
using Object = UnityEngine.Object;
using Scene = UnityEngine.SceneManagement.Scene;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnloadSceneOptions = UnityEngine.SceneManagement.UnloadSceneOptions;

public class ExitDigitalTwinController : MonoBehaviour
{
	[SerializeField]
	private ScriptableEventListener onExitDigitalTwin;
	[SerializeField]
	private ScriptableVariable<bool> isDigitalTwinOpen;
	[SerializeField]
	private ScriptableVariable<SELVEVIK.Data.Procedure> activeDigitalTwin;
	[SerializeField]
	private ScriptableVariable<bool> isVROpen;
	[SerializeField]
	private ScriptableVariable<bool> isArOpen;
	[SerializeField]
	private ScriptableVariable<bool> isImmersiveRoomOpen;
	[SerializeField]
	private ScriptableVariable<SELVEVIK.Data.Workspace> activeWorkspace;
	[SerializeField]
	private ScriptableVariable<SELVEVIK.Data.Workspace> guestWorkspace;
	[SerializeField]
	private ScriptableVariable<bool> wasLoggedInAsAGuest;
	[SerializeField]
	private ScriptableVariable<Language> procedureSelectedLanguage;
	[SerializeField]
	private ScriptableEventInvoker closeProcedureEvent;
	[SerializeField]
	private ScriptableVariable<bool> isProcedureOpen;
	[SerializeField]
	private ScriptableVariable<bool> isFetchingProcedures;

	/// <summary>
	/// Set only in Awake, and only for a guest whose active workspace differed from the guest
	/// workspace at that time. It reads guestWorkspace when it is invoked.
	/// </summary>
	private System.Action restoreGuestData;
	
	private void Awake()
	{
		onExitDigitalTwin += DestroySelf;

		if (GuestOpenedDigitalTwinViaDeeplink())
			restoreGuestData = () => activeWorkspace.Value = guestWorkspace.Value;
	}

	private bool GuestOpenedDigitalTwinViaDeeplink() =>
		wasLoggedInAsAGuest.Value && activeWorkspace.Value != guestWorkspace.Value;

	/// <summary>
	/// This runs on any destruction of the object, not only after the exit event, so every path
	/// closes the digital twin.
	/// </summary>
	private void OnDestroy()
	{
		ScriptableSettings<HighlightManager>.LoadSettings().Clear();
		onExitDigitalTwin -= DestroySelf;
		isDigitalTwinOpen.Value = false;
		isVROpen.Value = false;
		isFetchingProcedures.SetWithoutNotify(false);
		CloseDigitalTwin();
	}

	private void DestroySelf()
	{
		Destroy(gameObject);
	}


	private void CloseDigitalTwin()
	{
		if (wasLoggedInAsAGuest.Value)
		{
			restoreGuestData?.Invoke();
		}
		
		ApplicationConfig.IsClosing3DScene = true;
		CustomInteractionEditor.IsAnimationBuilderRunning = false;
		try
		{
			if (SceneObjectsListManager.Instance) SceneObjectsListManager.Instance.ResetListOnPanelClosed = true;
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
		
		// The coroutine runs on the Functions instance because this GameObject is being destroyed.
		// If that instance is missing or inactive in the hierarchy, the close steps in Close3DCo
		// are skipped.
		if (Functions.instance != null && Functions.instance.gameObject != null &&
		    Functions.instance.gameObject.activeInHierarchy)
			Functions.instance.StartCoroutine(Close3DCo(true));
	}

	private IEnumerator Close3DCo(bool asCoRoutine)
	{
		Scene myScene = gameObject.scene;

		if (isArOpen.Value && !ApplicationConfig.IsHololens())
		{
			try
			{
				isArOpen.Value = false;
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}

			// The wait grows as the time scale shrinks. A timeScale of 1 waits 1.6 seconds, and
			// 0.5 waits 2.6 seconds.
			var waitTime = .6f + (1f / Time.timeScale);
			yield return new WaitForSeconds(waitTime);
		}

		// The subscription is made before any unload starts. The static handler removes itself
		// after the first scene unload it sees.
		SceneManager.sceneUnloaded += OnDigitalTwinSceneUnloaded;
		AsyncOperation unloadSceneOperation = null;
		// For an asset-bundle scene or an open immersive room, the last step only raises
		// OnUnloadData. Any other scene is unloaded if it is still loaded and valid. The immersive
		// room scene is unloaded right away, a few lines below.
		System.Action optAction = Functions.IsSceneAssetBundle(myScene) || isImmersiveRoomOpen.Value
			? () => {Functions.OnUnloadData?.Invoke();}
			: (System.Action)(() =>
			{
				if (myScene.isLoaded && myScene.IsValid())
					unloadSceneOperation = SceneManager.UnloadSceneAsync(myScene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
			});
		
		if (isImmersiveRoomOpen.Value && myScene.isLoaded && myScene.IsValid())
			unloadSceneOperation = SceneManager.UnloadSceneAsync(myScene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);

		Functions.OnStartClose3DScene?.Invoke();
		try
		{
			if (isProcedureOpen.Value)
				closeProcedureEvent.Invoke();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}

		activeDigitalTwin.Value = null;
		ApplicationConfig.LoadedProcedure = null;
		ApplicationConfig.ActiveProcedure = null;
		ApplicationConfig.Is3DActive = false;
		ApplicationConfig.OverrideModeIndex = -1;
		ApplicationConfig.RestrictedToSubProcedure = false;
		ApplicationConfig.ForceShowSelectModesWindow = false;

		// When offline, the project procedure and folder lists are kept instead of cleared.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			ApplicationConfig.ProjectProcedures?.Clear();
			ApplicationConfig.ProjectFolders?.Clear();
		}

		
		ApplicationConfig.interactionEditMode = false;
		procedureSelectedLanguage.Value = Language.ENGLISH_US;
		SELVEVIK.RuntimeManagment.camera.ClearEmptyUIElementsToIgnore();

		try
		{
			if (VirtualRoomManager.IsVirtualRoomRunning())
				SingletonMonoBehavior<VirtualRoomManager>.Instance.LeaveRoom();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
		

		// With VR active, the coroutine yields one frame before calling the close handlers.
		if (RuntimeXrManager.Instance && RuntimeXrManager.Instance.IsVrActive)
		{
			if (asCoRoutine)
				yield return false;
		}

		try
		{
			ApplicationConfig.InvokeOn3DClose();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}

		// The scene unload or unload-data callback comes last, after all on-close handlers have
		// run.
		optAction();

	}

	/// <summary>
	/// Clears every ES3ReferenceMgr found, drops the loaded procedures, restores the last
	/// workspace, and then unsubscribes, so it runs only once per close.
	/// </summary>
	private static void OnDigitalTwinSceneUnloaded(Scene scene)
	{
		Object.FindObjectsByType<ES3ReferenceMgr>(FindObjectsSortMode.InstanceID).ForEach(manager => {manager.Clear();});

		ApplicationConfig.LoadedProcedure = null;
		ApplicationConfig.DigitalTwinProcedure = null;
		Functions.RestoreLastWorkspace();
		SceneManager.sceneUnloaded -= OnDigitalTwinSceneUnloaded;
		ApplicationConfig.IsClosing3DScene = false;
	}
}
