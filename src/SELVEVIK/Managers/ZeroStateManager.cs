/*
 * Gives the transforms of a model hierarchy an InteractableObject component and then drives them
 * in bulk: resetting state and location, testing state, adding or removing colliders and toggling
 * renderers. Setup, an inspector action, and RuntimeSetup fill AllChildInteractableObject and a
 * list of distinct materials. Start can then reset the tree and calls InitialSetup on each listed
 * object. Every instance is kept in the static allSceneZeroStateManager list, and the last one to
 * run Setup, RuntimeSetup or Start becomes ActiveZeroStateManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EasyEditor;
using RuntimeInspectorNamespace;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using SELVEVIK_Battlehub.MeshDeformer2;
using SELVEVIK_Battlehub.SplineEditor;

namespace SELVEVIK.Managers {
	public class ZeroStateManager : MonoBehaviour {
		/// <summary>
		/// Types are matched exactly, so a subclass of a listed type is not excluded.
		/// </summary>
		private static HashSet<Type> BLACK_LISTED_TYPES = new HashSet<Type>() {
			{ typeof(SplineControlPoint) },
			{ typeof(ControlPoint) }
		};
		/// <summary>
		/// Awake and OnEnable add to this list and only OnDestroy removes from it, so disabled
		/// managers stay in it.
		/// </summary>
		public static List<ZeroStateManager> allSceneZeroStateManager = new List<ZeroStateManager>();

		/// <summary>
		/// Still serialized because the field is public, so whatever Setup collects in the editor
		/// is saved with the object and used later in Start.
		/// </summary>
		[HideInInspector]
		public List<InteractableObject> AllChildInteractableObject = new List<InteractableObject>();

		public bool ResetOnStart = true;
		public bool AddDefaultScriptsOnStart = true;
		public bool DoChangeStateForMR = true;
		public bool relativeGuids = false;
		[ReadOnly]
		public bool CollidersAdded = false;

		[HideInInspector]
		public List<Material> AllRenderrMats = new List<Material>();
		public static Shader ParticaleShaderRef;
		public bool HideInPartsCatalog = false;

		public static ZeroStateManager ActiveZeroStateManager;
		/// <summary>
		/// Hack to get dependencies in parts catalog scene
		/// </summary>
		Dictionary<string, InteractableObject> partsToHideDict = new Dictionary<string, InteractableObject>();
		private bool isPartHidden = false;

		internal List<SkinnedMeshRenderer> skinnedMeshRenderersDT = new List<SkinnedMeshRenderer>();

		void Awake() {
			allSceneZeroStateManager.Add(this);
		}

		public void OnEnable() {
			if (!allSceneZeroStateManager.Contains(this)) {
				allSceneZeroStateManager.Add(this);
			}
		}

		private void OnDestroy() {
			allSceneZeroStateManager.Remove(this);

			AllChildInteractableObject = new List<InteractableObject>();
			AllRenderrMats = new List<Material>();
			AllRenderrMats = new List<Material>(0);
			ActiveZeroStateManager = null;
		}

		public void SetupMats() {
			Renderer[] allChildRenderers = GetComponentsInChildren<Renderer>(true);
			foreach (Renderer r in allChildRenderers) {
				AddMats(r.sharedMaterials);
			}

			// More than 30000 renderers, for example 30001, marks the model as heavy; exactly
			// 30000 does not, and nothing here sets the flag back to false.
			if (allChildRenderers.Length > 30000) {
				ApplicationConfig.IsHeavyModel = true;
			}
		}

		IEnumerator Start()
		{
			if (ResetOnStart) {
				// The reset waits until UIData exists, then one more frame, before it touches the
				// hierarchy.
				yield return new WaitUntil(() => UIData.HasInstance);
				yield return null;

				ResetState();
			}

			yield return null;

			ActiveZeroStateManager = this;

			foreach (InteractableObject go in AllChildInteractableObject) {
				if (go)
					go.InitialSetup();
			}
		}

		public void RuntimeSetup()
		{
			RuntimeSetup(gameObject);
		}
		
		public void RuntimeSetup(GameObject root) {
			RuntimeSetup(new GameObject[]{root});
		}

		public void RuntimeSetup(IEnumerable<GameObject> roots)
		{
			ActiveZeroStateManager = this;

			AllRenderrMats = new List<Material>();
			AllChildInteractableObject = new List<InteractableObject>();

			// Inactive objects are included, and every transform under the roots gets an
			// InteractableObject, added if it is missing.
			Transform[] allGameObjects = roots.SelectMany(root => root.GetComponentsInChildren<Transform>(true)).ToArray();

			foreach (Transform t in allGameObjects) {
				AllChildInteractableObject.Add(t.gameObject.AddOrGetComponent<InteractableObject>());
			}

			skinnedMeshRenderersDT = new List<SkinnedMeshRenderer>();

			foreach (InteractableObject io in AllChildInteractableObject) {
				io.RefreshData();

				// Objects whose ObjectData is still null after RefreshData get no materials,
				// collider or layer; any non-null one sets CollidersAdded, even without a mesh.
				if (io.ObjectData != null) {
					CollidersAdded = true;
					if (io.ObjectData.HasMesh) {
						AddMats(io.StartMaterials);
						io.gameObject.AddOrGetComponent<MeshCollider>();
						io.InitialSetup();
					}

					if (DistanceLayerCullingManager.Instance) {
						// Layer 12 goes to objects smaller than the first size limit, 13 to those
						// below the second, and 0 otherwise: with limits 1 and 5, size 3 gives 13
						// and size 7 gives 0.
						io.gameObject.layer = io.StartLayer = io.BoundsSize < DistanceLayerCullingManager.Instance.layersMaxSizes[0] ? 12 : io.BoundsSize < DistanceLayerCullingManager.Instance.layersMaxSizes[1] ? 13 : 0;
					}
				}
			}

			SceneRoot sceneRoot = FindObjectOfType<SceneRoot>();
			UIData uiData = FindObjectOfType<UIData>();
			bool shouldSetSceneRootCollider = sceneRoot != null && sceneRoot.SceneRootBoundsOverride != null;
			bool shouldProceed = uiData != null && uiData.SceneData != null && uiData.SceneData.MainModel != null;

			// The bounds collider is built only when a SceneRoot already has a bounds override and
			// UIData has a main model; the new collider then replaces that override.
			if (!shouldSetSceneRootCollider || !shouldProceed) return;

			Collider collider = CreateColliderAtBoundingBox(uiData.SceneData.MainModel.transform);
			sceneRoot.GetComponent<SceneRoot>().SceneRootBoundsOverride = collider.GetComponent<BoxCollider>();
		}

		[Inspector]
		public void Setup() {
			//Setup bad auto setup component for prefab
			ActiveZeroStateManager = this;

			AllRenderrMats = new List<Material>();

			// Unlike RuntimeSetup, this skips black-listed objects when adding components and
			// applies no colliders, layers or InitialSetup.
			Transform[] allGameObjects = gameObject.GetComponentsInChildren<Transform>(true);

			allGameObjects = BlackListCleanup(allGameObjects);

			for (int i = 0; i < allGameObjects .Length; i++)
			{
				Transform t = allGameObjects[i];

				if (!t.GetComponent<InteractableObject>()) {
					t.gameObject.AddComponent<InteractableObject>();
				}
			}

			// The list is read again from the hierarchy, so InteractableObjects already on
			// black-listed objects are still included.
			AllChildInteractableObject = GetComponentsInChildren<InteractableObject>(true).ToList();

			for (int i = 0; i < AllChildInteractableObject.Count; i++)
			{
				InteractableObject io = AllChildInteractableObject[i];
				io.RefreshData();


				if (io.ObjectData.HasMesh) {
					AddMats(io.StartMaterials);
				}
			}
		}

		/// <summary>
		/// The collider is created disabled and hidden in the hierarchy and is parented to a
		/// SceneRoot if one is found; otherwise it stays unparented and a message is logged.
		/// </summary>
		BoxCollider CreateColliderAtBoundingBox(Transform modelTransform) {
			Bounds bounds = GetObjectBounds(modelTransform);

			GameObject colliderContainer = new GameObject("Bounds Override")
			{
				hideFlags = HideFlags.HideInHierarchy // dont show it
			};

			BoxCollider boxCollider = colliderContainer.AddComponent<BoxCollider>();
			colliderContainer.transform.SetParent(FindObjectOfType<SceneRoot>()?.transform);
			colliderContainer.transform.position = bounds.center;
			boxCollider.size = bounds.size;
			boxCollider.enabled = false;

			if (colliderContainer.transform.parent == null) {
				Debug.Log("Scene Root not found. Add one to the scene to add support for Object detection.");
			}

			return boxCollider;
		}

		Bounds GetObjectBounds(Transform modelTransform) {
			// Renderers on inactive objects are not found by this call.
			Renderer[] renderers = modelTransform.GetComponentsInChildren<Renderer>();

			// With no renderers, the result is a zero-size box centered at the model's world
			// position.
			if (renderers.Length == 0) return new Bounds(modelTransform.position, Vector3.zero);

			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++) {
				bounds.Encapsulate(renderers[i].bounds);
			}

			// For example, a model at (10, 0, 0) with a combined center of (12, 1, 0) gives a
			// center of (2, 1, 0), and the size is unchanged.
			bounds.center -= modelTransform.position; // make bounds relative to localPosition

			return bounds;
		}

		// excludes script components that emmit errors while instantiating
		// e.g. spline control points wont instantiate without spline and throw errors
		bool condition(Transform t)
		{
			// A single MonoBehaviour of a black-listed type excludes the whole transform.
			var scripts = t.gameObject.GetComponents<MonoBehaviour>();
			
			foreach (var script in scripts)
			{
				if (BLACK_LISTED_TYPES.Contains(script.GetType()))
				{
					return false;
				}
			}
			
			return true;
		}

		Transform[] BlackListCleanup(Transform[] allGameObjects)
		{
			return allGameObjects.Where(condition).ToArray();
		}

		[Inspector]
		public void ResetState()
		{
			ResetState(transform);
		}

		public void ResetState(Transform objectTransform) {
			InteractableObject selectable = objectTransform.GetComponent<InteractableObject>();

			// Recursion stops at a transform whose InteractableObject the check treats as missing,
			// so its descendants are not reset even if they have one.
			if (RuntimeInspectorUtils.IsNull(selectable)) return;
			selectable.ResetState();

			foreach (Transform t in objectTransform) {
				ResetState(t);
			}
		}

		[Inspector]
		public void ResetLocation(){
			ResetLocation(transform);
		}
		
		public void ResetLocation(Transform objectTransform) {
			InteractableObject selectable = objectTransform.GetComponent<InteractableObject>();

			if (selectable == null) return;
			selectable.ResetLocation(0);

			foreach (Transform t in objectTransform) {
				ResetLocation(t);
			}
		}

		/// <summary>
		/// The flag is inverted: true hides every child renderer, false shows them again without
		/// deactivating catalog-hidden parts.
		/// </summary>
		public void SetMixedRealityState(bool state)
		{
			if (DoChangeStateForMR)
			{
				SetMeshState(transform, !state, false);
			}
		}

		public void SetMeshState(Transform t, bool state, bool hideHiddenParts) { 
			if (state)
			{
				// When the list is filled, only live objects whose IsMeshRenderrOn is true are
				// shown, and only the Renderer on that object itself is enabled.
				if (AllChildInteractableObject.Count > 0)
				{
					foreach (InteractableObject interactable in AllChildInteractableObject.Where(interactable => interactable != null && interactable.IsMeshRenderrOn))
					{
						isPartHidden = PartsCatalogLists.IsPartHidden(interactable.Identifier);
						// While HideInPartsCatalog is set, a part hidden in the parts catalog is
						// only recorded by Identifier and is later deactivated as a whole object;
						// a later object with the same Identifier replaces the earlier entry.
						if (isPartHidden && HideInPartsCatalog)
							partsToHideDict[interactable.Identifier] = interactable; // toggle off
						else
						{
							if (interactable.gameObject.TryGetComponent<Renderer>(out var renderer))
							{
								renderer.enabled = true; // toggle on
							}
						}
					}

					if (hideHiddenParts)
						HideHiddenParts();
				}
				else
				{
					Renderer[] allChildRenderers = GetComponentsInChildren<Renderer>(true);
					foreach (Renderer r in allChildRenderers)
					{
						r.enabled = true;
					}
					
					Debug.Log($"i set render state to {state} on {allChildRenderers.Length} Renderers");
				}
			}
			else
			{
				Renderer[] allChildRenderers = GetComponentsInChildren<Renderer>(true);
					
				foreach (Renderer r in allChildRenderers)
				{
					r.enabled = false;
				}
				
				Debug.Log($"i set render state to {state} on {allChildRenderers.Length} Renderers");
			}
		}


		private void HideHiddenParts()
		{
			// hide hidden parts and all dependencies
			foreach (InteractableObject interactableObject in partsToHideDict.Values)
			{
				interactableObject.gameObject.SetActive(false);
			}
		}

		public InteractableObject[] AddZeroStateHolder(Transform[] objectTransforms)
		{
			if (objectTransforms == null || objectTransforms.Length == 0) {
				return new InteractableObject[]{};
			}
			InteractableObject[] ret = new InteractableObject[objectTransforms.Length];

			for (int i = 0; i < objectTransforms.Length; i++)
			{
				var objectTransform = objectTransforms[i];
				Transform[] allChildren = new Transform[objectTransform.childCount];

				int counter = 0;

				foreach (Transform child in objectTransform) {
					allChildren[counter++] = child;
				}

				// A leaf has no children, so this call returns an empty array and the leaf's count
				// becomes 0.
				InteractableObject[] zeroStateHolders = AddZeroStateHolder(allChildren);
				InteractableObject zeroStateHolder;

				if (!objectTransform.TryGetComponent<InteractableObject>(out zeroStateHolder))
				{
					zeroStateHolder = objectTransform.gameObject.AddComponent<InteractableObject>();
				}

				int numberOfSelectableParts = 0;
				foreach (InteractableObject child in zeroStateHolders)
				{
					if (child.ObjectData != null) {
						// Each child adds its own count plus one if it has a part name: children
						// with counts 3 (named) and 0 (unnamed) give 4.
						numberOfSelectableParts += child.ObjectData.sonsWithPartNumber + (child.ObjectData.HasPartName ? 1 : 0);
					}
				}

				zeroStateHolder.RefreshData();
				// The count is written after RefreshData so the computed value is the one left in
				// place.
				zeroStateHolder.ObjectData.sonsWithPartNumber = numberOfSelectableParts;

				if (zeroStateHolder.ObjectData.HasMesh)
				{
					AddMats(zeroStateHolder.StartMaterials);
				}

				ret[i] = zeroStateHolder;
			}

			return ret;
		}

		public void AddMats(Material[] m)
		{
			if (m == null) {
				return;
			}

			foreach (Material mat in m)
			{
				// Null or destroyed materials and ones already in the list are skipped, so each
				// material is held once; the Contains check scans the whole list for every
				// material.
				if (mat && !AllRenderrMats.Contains(mat))
					AllRenderrMats.Add(mat);
			}	
		}

		public bool TestAllIsSet()
		{
			return TestAllIsSet(transform);
		}

		public bool TestAllIsSet(Transform objectTransform) {
			InteractableObject selectable = objectTransform.GetComponent<InteractableObject>();
			// A transform without an InteractableObject counts as set, and its subtree is not
			// checked.
			if (selectable == null) return true;

			bool currState = selectable.TestState();

			foreach (Transform t in objectTransform) {
				// Children are still checked when this object's own test fails, but the loop stops
				// at the first failing child.
				if (!TestAllIsSet(t)) {
					currState = false;
					break;
				}
			}

			return currState;
		}

		[Inspector]
		public void AddColliders() {
			AddColliders(transform);
		}

		void AddColliders(Transform t, int depth = 0) {
			InteractableObject so = t.GetComponent<InteractableObject>();
			if (so != null && so.ObjectData != null && so.ObjectData.HasMesh) {
				// Only mesh objects with no Collider of any kind get a MeshCollider, and the walk
				// continues into every child, whatever it holds.
				if (!t.GetComponent<Collider>()) {
					t.gameObject.AddComponent<MeshCollider>();
				}
			}
			foreach (Transform c in t) {
				AddColliders(c, depth + 1);
			}

			if (depth == 0) {
				CollidersAdded = true;
			}
		}

		[Inspector]
		public void RemoveColliders() {
			RemoveColliders(transform);
		}

		void RemoveColliders(Transform t, int depth = 0) {
			InteractableObject so = t.GetComponent<InteractableObject>();
			if (so != null && so.ObjectData != null && so.ObjectData.HasMesh) {
				var collider = t.GetComponent<Collider>();
				if (collider) {
					// DestroyImmediate removes the first Collider found on each mesh object at
					// once, which also works outside play mode.
					DestroyImmediate(collider);
				}
			}
			foreach (Transform c in t) {
				RemoveColliders(c, depth + 1);
			}

			if (depth == 0) {
				CollidersAdded = false;
			}
		}

		[Inspector]
		public void HideMeshs() {
			HideMeshs(transform);
		}

		void HideMeshs(Transform t) {
			InteractableObject so = t.GetComponent<InteractableObject>();
			if (so) {
				// Only MeshRenderer components are hidden; a transform without an
				// InteractableObject logs an error, but its children are still visited.
				if (so.ObjectData.HasMesh) {
					MeshRenderer mr = t.GetComponent<MeshRenderer>();
					if (mr) {
						mr.enabled = false;
					}
				}
			} else {
				Debug.LogError($"{t.name} has not zero state", t.gameObject);
			}
			foreach (Transform c in t) {
				HideMeshs(c);
			}
		}

		[Inspector]
		public void ShowMeshes() {
			ShowMeshes(transform);
		}

		void ShowMeshes(Transform t) {
			InteractableObject so = t.GetComponent<InteractableObject>();
			if (so) {
				if (so.ObjectData.HasMesh) {
					MeshRenderer mr = t.GetComponent<MeshRenderer>();
					if (mr) {
						mr.enabled = so.IsMeshRenderrOn;
					}
				}
			} else {
				Debug.LogError($"{t.name} has not zero state", t.gameObject);
			}
			foreach (Transform c in t) {
				ShowMeshes(c);
			}
		}

		[Inspector]
		public void DisableAllGameObjects() {
			ToggleAllGameObjects(false);
		}

		[Inspector]
		public void EnableAllGameObjects() {
			ToggleAllGameObjects(true);
		}

		public void ToggleAllGameObjects(bool state) {
			foreach (var t in GetComponentsInChildren<Transform>(true)) {
				// Only objects that carry a Renderer are toggled, inactive ones included, and
				// deactivating one also hides its children.
				if (t.GetComponent<Renderer>()) {
					t.gameObject.SetActive(state);
				}
			}
		}

		public static void ResetAllStates() {
            foreach (ZeroStateManager zero in allSceneZeroStateManager) {
                if (zero && zero.gameObject.activeInHierarchy) zero.ResetState();
            }
        }
	}
}
