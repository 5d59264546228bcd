/*
 * Switches an x-ray look on and off for a set of scene objects. Start looks up two global bool
 * variables by name, makes sure GameObjectsFilter has a usable object, and may x-ray at once.
 * SetXrayTo writes those globals and, for each filtered object, adds or removes an XRHighlight set
 * up as x-ray, recording the object's holder in the parts-list manager's XrayedObjects. The nested
 * StandardXray swaps a renderer's shared materials or fades one material, and keeps a static list
 * of active managers whose first entry and last removal raise onXrayState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Frontline.ScriptableData.Variables;
using RuntimeInspectorNamespace;
using SELVEVIK.Tools;

namespace SELVEVIK.Generic
{
    public class MaterialManager : MonoBehaviour
    {
        /// <summary>
        /// Unloaded one by one through Resources.UnloadAsset when this component is destroyed.
        /// </summary>
        [Tooltip("Drag materials here to set which will be Xrayed")] public List<Material> Materials;
        [HideInInspector]
        [Tooltip("If this is on, Xray will affect all of the sub-materials of the objects")] public bool TakeAllMaterialsFromFilterList = true;
        /// <summary>
        /// Objects SetXrayTo processes; CheckXrayedParts adds a fallback object when the list is
        /// empty or holds only null entries.
        /// </summary>
        [Tooltip("Drag objects here to set which will be Xrayed")] public List<GameObject> GameObjectsFilter;
        /// <summary>
        /// Passed to XRHighlight.Highlight, and read by StandardXray to disable and later re-enable
        /// the renderer's collider.
        /// </summary>
        [Tooltip("If this is on, objects that are Xrayed will have their colliders turned off, this is useful if you want Xrayed objects to be disabled when Extracting or showing Tooltips for them")] public bool turnCollidersOff = true;
        [Tooltip("Sets the alpha level for the Xray (0 is totally transparent, 1 is totally opaque")] [Range(0, 1)] public float Alpha = 0.2f;
        public bool StartOnXray;
        [HideInInspector]
        [Tooltip("Set the render queue for objects affected by Xray for conflicting Z-depths, lower values will render in the front")] public int SetToRenderQueue = 3000;

        private Dictionary<Renderer, List<Material>> renderersWithMaterials;
        /// <summary>
        /// Shared by all managers; StandardXray raises it with true when it disables a collider and
        /// with false when it re-enables one.
        /// </summary>
        public static UnityEvent<Collider, bool> OnXrayStateDetailed = new UnityEvent<Collider, bool>();


        /// <summary>
        /// Wraps one material for x-ray. XrayOn applies a fade configuration to the material and,
        /// after SetOriginalMaterialsData, assigns the captured material array. XrayOff restores
        /// the original array and collider when a renderer and original array are set, and
        /// otherwise reapplies origConf.
        /// </summary>
        [Serializable]
        private class StandardXray
        {
            private MaterialManager manager;
            Material material;
            Renderer renderer;
            Material[] origSharedMats;
            Material[] newSharedMats;
            private Color originalColor;
            private MaterialConfig origConf;
            public StandardXray(MaterialManager manager, Material material)
            {
                this.manager = manager;
                this.material = material;
            }
            /// <summary>
            /// newSharedMats is the renderer's array at the time of this call, and XrayOn reassigns
            /// it; origSharedMats is what XrayOff puts back.
            /// </summary>
            public void SetOriginalMaterialsData(Renderer renderer, Material[] origSharedMats)
            {
                this.renderer = renderer;
                this.origSharedMats = origSharedMats;
                newSharedMats = renderer?.sharedMaterials;
            }
            public void XrayOn()
            {
                // A manager enters currentXRays once, so repeated XrayOn calls neither add it
                // again nor raise onXrayState again.
                if (!currentXRays.Contains(manager))
                {
                    // here we check for currentXRays. If currentXRays.Count equals 0, it mean that the current Manager is the first object that calls XrayOn so we need to invoke the onXrayState
                    if (currentXRays.Count == 0)
                    {
                        onXrayState?.Invoke(true);
                    }
                    currentXRays.Add(manager);
                }

                if (renderer != null && newSharedMats != null)
                {
                    renderer.sharedMaterials = newSharedMats;

                    var entireObjectCollider = renderer.gameObject.transform.GetComponent<Collider>();

                    if (manager.turnCollidersOff && entireObjectCollider)
                    {
                        entireObjectCollider.enabled = false;
                        OnXrayStateDetailed?.Invoke(entireObjectCollider, true);
                    }
                }

                // The fade uses the manager's render queue, and the value Apply returns is kept in
                // origConf for XrayOff.
                var config = MaterialConfig.FADE(true, manager.SetToRenderQueue);
                config.resetKeywords = true;
                origConf = config.Apply(material);
            }

            public void XrayOff()
            {
                if (renderer != null && origSharedMats != null)
                {
                    renderer.sharedMaterials = origSharedMats;
                    var entireObjectCollider = renderer.gameObject.transform.GetComponent<Collider>();
                    if (manager.turnCollidersOff && entireObjectCollider)
                    {
                        entireObjectCollider.enabled = true;
                        OnXrayStateDetailed?.Invoke(entireObjectCollider, false);
                    }
                }
                else
                {
                    origConf.Apply(material);
                }
                if (currentXRays.Contains(manager))
                {
                    currentXRays.Remove(manager);
                    // here we check for currentXRays. If currentXRays.Count equals 0, it mean that the current Manager is the last object that Off the x-ray so we need to invoke the onXrayState
                    if (currentXRays.Count == 0)
                    {
                        onXrayState?.Invoke(false);
                    }
                }
            }

            /// <summary>
            /// Mathf.Lerp clamps percentage to 0..1: 0 yields originalColor's alpha, 1 yields
            /// manager.Alpha, and 0.5 the midpoint. Red, green and blue come from the material's
            /// current color.
            /// </summary>
            public void changeAlphaValue(float percentage)
            {
                var newAmount = Mathf.Lerp(originalColor.a, manager.Alpha, percentage);
                material.SetColor("_Color", new Color(material.color.r, material.color.g, material.color.b, newAmount));
            }
        }
        private List<StandardXray> MaterialsToChange;

        /// <summary>
        /// Raised with true when currentXRays goes from empty to one manager, and with false when
        /// the last one leaves through XrayOff.
        /// </summary>
        public static event Action<bool> onXrayState;
        static List<MaterialManager> currentXRays = new List<MaterialManager>();
        /// <summary>
        /// Destroys every live manager component in the list and empties it. Destroy completes
        /// later in the frame, so their OnDestroy then finds them absent from the new list;
        /// onXrayState is not raised here.
        /// </summary>
        public static void ClearCurrentXrays()
        {
            foreach (var manager in currentXRays.Where(manager => manager != null))
            {
                Destroy(manager);
            }
            currentXRays?.Clear();
            // sadly i need to re-assign the list to create an event to any function that waits for it to be empty
            currentXRays = new List<MaterialManager>(0);
        }


        /// <summary>
        /// Leaves the shared list without raising onXrayState. It destroys each recorded Renderer
        /// component, then unloads that renderer's materials and the Materials list with
        /// Resources.UnloadAsset, walking each list from the end.
        /// </summary>
        void OnDestroy()
        {
            // remove it from the list
            if (currentXRays.Contains(this))
            {
                currentXRays.Remove(this);
            }

            if(renderersWithMaterials != null)
            {
                foreach(KeyValuePair<Renderer, List<Material>> item in renderersWithMaterials)
                {
                    if (item.Key != null)
                    {
                        Destroy(item.Key);
                    }
                    if (item.Value.Count > 0)
                    {
                        for (int i = item.Value.Count - 1; i >= 0; i--)
                        {
                            Resources.UnloadAsset(item.Value[i]);
                        }
                    }
                }
            }
            renderersWithMaterials = new Dictionary<Renderer, List<Material>>(0);

            // A manager destroyed with Materials set also unloads them; the shared x-ray list lost
            // only this manager, above.
            if (Materials == null) return;
            for (int i = Materials.Count - 1; i >= 0; i--)
            {
                Resources.UnloadAsset(Materials[i]);
            }
            Materials = new List<Material>(0);


        }
        /// <summary>
        /// Set only by the name lookups in Start; IsXrayOn, ToggleXray and SetXrayTo read them, so
        /// those need Start to have run.
        /// </summary>
        private ScriptableVariable<bool> isXrayOn;
        private ScriptableVariable<bool> isXRayDevice;

        /// <summary>
        /// The variables are looked up before CheckXrayedParts and before any x-ray at start,
        /// because SetXrayTo writes both.
        /// </summary>
        void Start()
        {
            Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is XRay On Variable", out isXrayOn);
            Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is XRay Device", out isXRayDevice);
            CheckXrayedParts();

            if (StartOnXray)
            {
                SetXrayTo(true);
            }
        }

        /// <summary>
        /// Distinct compares by reference and keeps each object's first position; a list of 0 or 1
        /// entries is left as it is.
        /// </summary>
        public void RemoveDuplicates()
        {
            if (GameObjectsFilter.Count > 1)
                GameObjectsFilter = GameObjectsFilter.Distinct().ToList();
        }

        /// <summary>
        /// A list with at least one non-null entry is kept. Otherwise the first filtered object of
        /// the main device's manager is appended, or the main model when the main device is missing
        /// or its list is empty; [null, null] thus becomes [null, null, fallback].
        /// </summary>
        private void CheckXrayedParts()
        {
            if (GameObjectsFilter.IsNull())
                GameObjectsFilter = new List<GameObject>();

            if ((GameObjectsFilter.Count > 0) && (GameObjectsFilter.Any(item => item != null)))
            {
                return;
            }

            GameObject go = (SingletonMonoBehavior<UIData>.Instance.SceneData.MainDevice?.DeviceMaterialManager.GameObjectsFilter.Count ?? 0) != 0
                ? SingletonMonoBehavior<UIData>.Instance.SceneData.MainDevice?.DeviceMaterialManager.GameObjectsFilter[0]
                : SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel;

            // Alpha is reset to 0.2 whenever the fallback object is used.
            Alpha = 0.2f;
            GameObjectsFilter.Add(go);
        }

        // ReSharper disable once InconsistentNaming
        public bool IsXrayOn()
        {
            return isXrayOn.Value;
        }

        public void ToggleXray()
        {
            SetXrayTo(!isXrayOn.Value);
        }

        /// <summary>
        /// Writes both global flags first, and turning on also clears the parts-list selection.
        /// Null entries are skipped, and turning on also skips objects without an
        /// InteractableObject.
        /// </summary>
        public void SetXrayTo(bool setXrayTo)
        {
            isXrayOn.Value = setXrayTo;
            isXRayDevice.Value = true;
            if (setXrayTo)
            {
                ShowInPartsListManager.Instance.ClearSelectedParts(false);
                MaterialsToChange = null;
            }

            GameObjectsFilter.ForEach(go =>
            {
                if (go == null)
                {
                    return;
                }
                
                if (setXrayTo)
                {
                    if (!go.TryGetComponent<InteractableObject>(out var interactableObject))
                    {
                        return;
                    }
                    // prevent a child from being x-rayed if the parent is omo.
                    if (interactableObject.HolderRef != null && ShowInPartsListManager.Instance.XrayedObjects.Contains(interactableObject.HolderRef))
                    {
                        return;
                    }

                    // Old highlights are destroyed before a new one is added; Destroy takes effect
                    // at the end of the frame, so old and new components exist together briefly.
                    XRHighlight[] highlights = go.GetComponents<XRHighlight>();
                    foreach (var highlight in highlights)
                    {
                        Destroy(highlight);
                    }

                    XRHighlight xrayer = go.AddComponent<XRHighlight>();
                    xrayer.Unhighlight(true);
                    xrayer.IsSpecific = true;
                    xrayer.IsXray = true;
                    // Each object gets its own copy of the parts-list manager's XrayMat, so its
                    // highlight works on that copy and not on the shared material.
                    xrayer.HighlighMaterialOverride = Instantiate(ShowInPartsListManager.Instance.XrayMat);
                    xrayer.Highlight(turnCollidersOff, false, 0, Alpha);
                    if (interactableObject.HolderRef != null)
                    {
                        // Recording the holder makes later objects with the same holder skip
                        // x-ray. On a second SetXrayTo(true), every object whose holder the first
                        // call recorded is therefore skipped.
                        ShowInPartsListManager.Instance.XrayedObjects.Add(interactableObject.HolderRef);
                    }
                }
                else
                {
                    // Turning off removes the holder from XrayedObjects so the object can be
                    // x-rayed again, then destroys its highlight.
                    XRHighlight xrayer = go.GetComponent<XRHighlight>();
                    if (go.TryGetComponent<InteractableObject>(out var interactableObject))
                    {
                        if (interactableObject.HolderRef != null)
                            ShowInPartsListManager.Instance.XrayedObjects.Remove(interactableObject.HolderRef);
                    }
                    Destroy(xrayer);
                }
            });
        }

        /// <summary>
        /// Logs the material's name, shader, _Color, fifteen named float properties, its shader
        /// keywords and its render queue, each in a separate Debug.Log call.
        /// </summary>
        public static void PrintStandardMaterial(Material material)
        {
            var attribs = new List<string>
            {
                "_Cutoff",
                "_Glossiness",
                "_GlossMapScale",
                "_SmoothnessTextureChannel",
                "_Metallic",
                "_MetallicGlossMap",
                "_SpecularHighlights",
                "_GlossyReflections",
                "_BumpScale",
                "_Parallax",
                "_OcclusionStrength",
                "_Mode",
                "_SrcBlend",
                "_DstBlend",
                "_ZWrite",
            };

            Debug.Log("Material " + material.name);

            Debug.Log("Shader: " + material.shader.name);

            Color col = material.GetColor("_Color");
            Debug.Log(string.Format("Color: {0},{1},{2}, {3}", col.r, col.g, col.b, col.a));

            foreach (var attrib in attribs)
            {
                Debug.Log(string.Format("{0} = {1}", attrib, material.GetFloat(attrib)));
            }

            Debug.Log("Keywords:");

            var keywords = material.shaderKeywords;
            foreach (var keyword in keywords)
            {
                Debug.Log(keyword ?? "");
            }

            Debug.Log(string.Format("RenderQueue: {0}", material.renderQueue));
        }
    }
}
