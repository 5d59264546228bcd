/*
 * Highlights a GameObject's child renderers by swapping their materials, then restores the
 * originals. Init records each renderer's materials, collider state and layer in static
 * dictionaries shared by all instances. A per-renderer counter ensures that a renderer shared by
 * several highlighters is restored only when the last one releases it. Highlight takes a VR path
 * that puts one override material on every slot, or a desktop path that fills slots from a pool of
 * material copies tinted from each source material. Mouse hover on any instance raises the overlay
 * weight across all tracked materials.
 */
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public class XRHighlight : MonoBehaviour
{
    /// <summary>
    /// Per-instance material used on every slot in the VR path and as the template copied into pool
    /// materials in the desktop path. VerifyMaterial fills it from HighlighMaterial when it is
    /// unset.
    /// </summary>
    public Material HighlighMaterialOverride;

    private static Material highlighMaterial;
    public Color OverrideColor;

    /// <summary>
    /// HighlightXR sets this from whether the override has _EmissionColor. Until the first VR
    /// highlight it stays false, so SetMatAlpha leaves emission alone.
    /// </summary>
    bool hasEmmision;

    /// <summary>
    /// Renderers collected by Init. Both highlight paths and Unhighlight iterate only this list and
    /// do not re-read the hierarchy.
    /// </summary>
    private List<Renderer> renderers = new List<Renderer>();

    public bool Highlighted;

    public bool WasInit = false;

    private bool isAROpenWithoutMeshes = false;

    private bool HighlightOnStart;

    public bool IsSpecific = false;

    public bool IsXray = false;

    /// <summary>
    /// Original state of each tracked renderer, keyed by Renderer and shared across instances.
    /// Unhighlight removes an entry once its counter reaches zero.
    /// </summary>
    public static Dictionary<Renderer, HighlightData> AllHighlightData = new Dictionary<Renderer, HighlightData>();

    /// <summary>
    /// Init stores 0 for a renderer's first holder and adds 1 for each later Init over the same
    /// renderer. Highlighting raises 0 to 1.
    /// </summary>
    public static Dictionary<Renderer, int> AllHighlightDataCounters = new Dictionary<Renderer, int>();

    /// <summary>
    /// Every initialized instance subscribes, so a hover on any instance's collider runs
    /// ChangeHoverState on all of them.
    /// </summary>
    private static Action<bool> OnHoveredStateChanged;

    /// <summary>
    /// Maps a source material to its pool copy during one desktop highlight, so slots that share a
    /// source get the same copy. Unhighlight clears it.
    /// </summary>
    private Dictionary<Material, Material> changedMaterials = new Dictionary<Material, Material>();
    #region ObjectTracking

    public static UnityEvent<Collider, bool> OnHighlightStateDetailed = new UnityEvent<Collider, bool>();

    public static Material ObjectTrackingHighlightMaterial { get; set; }
    #endregion

    #region Cached Highlight Material
    static object materialsPoolLock = new object();
    /// <summary>
    /// Copies of HighlighMaterial that CreateNewMaterial hands out round robin. poolIndex is the
    /// next entry to give out.
    /// </summary>
    private static List<Material> HighlightMaterialsPool = new List<Material>();
    private static int poolIndex = 0;
    public static Material HighlighMaterial
    {
        get { return highlighMaterial; }
        // Each assignment starts another background fill that appends 1000 copies of the new
        // material and keeps the earlier entries.
        set
        {
            highlighMaterial = value;
            SetMaterialsPool();
        }
    }
    /// <summary>
    /// Scales every channel of OverrideColor, alpha included. For example, alpha 0.5 halves each
    /// one.
    /// </summary>
    public void SetMatAlpha(float alpha)
    {
        if (HighlighMaterialOverride)
        {
            HighlighMaterialOverride.color = OverrideColor * alpha;

            if (hasEmmision)
                HighlighMaterialOverride.SetColor("_EmissionColor", OverrideColor * alpha);
        }
    }
    #endregion

    /// <summary>
    /// Replaces both dictionaries with fresh ones and resets the pool index to 0. It then destroys
    /// every pooled material before emptying the pool.
    /// </summary>
    public static void ClearAllData()
    {
        AllHighlightData?.Clear();
        AllHighlightData = new Dictionary<Renderer, HighlightData>();
        AllHighlightDataCounters?.Clear();
        AllHighlightDataCounters = new Dictionary<Renderer, int>();

        poolIndex = 0;

        foreach (var item in HighlightMaterialsPool)
        {
            Destroy(item);
        }

        HighlightMaterialsPool?.Clear();
    }

    /// <summary>
    /// Awaits Task.Yield once, when the counter reaches 20. The first 20 copies are therefore made
    /// before the caller continues, and the rest after execution resumes.
    /// </summary>
    static async void SetMaterialsPool()
    {
        var counter = 0;
        for (int i = 0; i < 1000; i++)
        {
            if (counter++ == 20)
            {
                await Task.Yield();
            }
            lock (materialsPoolLock)
            {
                HighlightMaterialsPool.Add(Instantiate(HighlighMaterial));
            }
        }
    }

    public bool IsAROpenWithoutMeshes
    {
        get => isAROpenWithoutMeshes;
        // Setting true re-enables every non-null collected renderer. While the flag stays true,
        // Unhighlight disables them again. Setting false changes no renderer.
        set
        {
            isAROpenWithoutMeshes = value;
            if (!value || renderers == null) return;
            var toDisable = from r in renderers where r != null select r;

            foreach (var item in toDisable)
            {
                item.enabled = true;
            }

        }
    }

    [ContextMenu("Init")]
    public void Init()
    {
        // Removing before adding keeps a single subscription per instance even when Init runs more
        // than once.
        OnHoveredStateChanged -= ChangeHoverState;
        OnHoveredStateChanged += ChangeHoverState;

        WasInit = true;

        VerifyMaterial();

        HighlightManager.IsHighlighting = true;

        Renderer[] objRenderers = GetComponentsInChildren<Renderer>(true);

        foreach (var objRenderer in objRenderers)
        {
            // Renderers on layer 18 are never collected, so neither highlight path touches them.
            if (objRenderer.gameObject.layer == 18) continue;

            if (IsAROpenWithoutMeshes)
            {
                objRenderer.enabled = true;
            }

            try
            {
                renderers.Add(objRenderer);
            }
            catch (Exception)
            {
            }

            // A renderer already tracked by another instance keeps its first recorded state and
            // only gains a count. For example, a second Init over it moves the counter from 0 to
            // 1.
            if (AllHighlightDataCounters.ContainsKey(objRenderer))
            {
                AllHighlightDataCounters[objRenderer]++;
            }
            else
            {
                HighlightData d = new HighlightData
                {
                    Name = objRenderer.name,
                    g = objRenderer.gameObject,
                    InitialLayer = objRenderer.gameObject.layer,
                };

                // The originals that Unhighlight puts back come from
                // InteractableObject.StartMaterials when that array is non-empty. Otherwise they
                // come from the renderer's current shared materials.
                if (objRenderer.gameObject.TryGetComponent<InteractableObject>(out var interactable)
                    && interactable.StartMaterials != null && interactable.StartMaterials.Length > 0)
                {
                    d.Mats = interactable.StartMaterials;
                }
                else
                {
                    d.Mats = objRenderer.sharedMaterials;
                }


                if (objRenderer.gameObject.TryGetComponent<Collider>(out var col))
                {
                    d.ColliderRef = col;
                    d.IsColliderOn = d.ColliderRef.enabled;
                }
                AllHighlightData[objRenderer] = d;
                AllHighlightDataCounters[objRenderer] = 0;
            }
        }

        // With separated meshes, the GameObject is passed to the application's mesh callback after
        // the renderers are collected.
        if (SELVEVIK.Static.ApplicationConfig.IsSeperatedMeshes)
        {
            SELVEVIK.Static.ApplicationConfig.invokeGetMeshes(gameObject);
        }
    }

    public void VerifyMaterial()
    {
        // An override assigned in the inspector is kept; a copy is made only when there is none
        // and a global material exists.
        if (!HighlighMaterialOverride && HighlighMaterial)
        {
            HighlighMaterialOverride = Instantiate(HighlighMaterial);
        }
    }

    public void ForceObjectTrackingMaterial()
    {
        HighlighMaterialOverride = Instantiate(ObjectTrackingHighlightMaterial);
    }

    [ContextMenu("Highlight")]
    public void Highlight()
    {
        Highlight(false, false, 0);
    }

    /// <summary>
    /// The VR path ignores copyTextures, overlayWeight and alpha. Both paths then set
    /// HighlightManager.IsHighlighting to false, undoing the true that Init set.
    /// </summary>
    public void Highlight(bool turnOffColliders = false, bool copyTextures = false, float overlayWeight = 0.00f, float alpha = 0.2f)
    {
        if (SELVEVIK.RuntimeManagment.VR.RuntimeXrManager.Instance.IsVrActive)
        {
            HighlightXR(turnOffColliders);
        }
        else
        {
            HighlightNotAR(turnOffColliders, copyTextures, overlayWeight, alpha);
        }

        HighlightManager.IsHighlighting = false;

    }

    public void HighlightXR(bool turnOffColliders = false)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer objRenderer = renderers[i];
            if (AllHighlightData.ContainsKey(objRenderer))
            {
                HighlightData d = AllHighlightData[objRenderer];

                // Only a renderer whose counter is 0 gets new materials. A count above 0 leaves
                // the renderer exactly as it is.
                if (AllHighlightDataCounters[objRenderer] <= 0)
                {
                    AllHighlightDataCounters[objRenderer] = 1;

                    // Each slot gets the same override material, so the slot count is kept while
                    // every original look is replaced.
                    Material[] materials = new Material[objRenderer.sharedMaterials.Length];
                    for (int x = 0; x < materials.Length; x++)
                    {
                        materials[x] = HighlighMaterialOverride;
                    }

                    objRenderer.sharedMaterials = materials;
                    objRenderer.enabled = true;

                    if (turnOffColliders && d.ColliderRef)
                    {
                        d.ColliderRef.enabled = false;
                    }

                    if (d.ColliderRef)
                    {
                        if (IsXray) SELVEVIK.Generic.MaterialManager.OnXrayStateDetailed?.Invoke(d.ColliderRef, true);
                        else OnHighlightStateDetailed?.Invoke(d.ColliderRef, true);
                    }
                    // Non-xray highlights move the object to layer 0; its starting layer remains
                    // in the recorded state.
                    if (!IsXray)
                    {
                        d.g.layer = 0;
                    }
                }
            }
        }

        // The property check runs even when no renderer changed, so HighlighMaterialOverride must
        // be set by this point.
        hasEmmision = HighlighMaterialOverride.HasProperty("_EmissionColor");

        Highlighted = true;
    }

    private Material CreateNewMaterial(ref int newMaterials, Material sharedMaterial, bool copyAllTextures, float overlayWeight, float alpha = 0.2f)
    {
        // Returns null for a null source. A source already seen in this pass returns its cached
        // copy without counting as new.
        if (sharedMaterial == null) return null;

        if (changedMaterials.ContainsKey(sharedMaterial))
        {
            return changedMaterials[sharedMaterial];
        }
        newMaterials++;


        // The pool must be non-empty here; HighlightNotAR grows it beforehand. The index wraps
        // around, so with 1010 entries, index 1009 is followed by 0.
        var mat = HighlightMaterialsPool[poolIndex];
        poolIndex = (poolIndex + 1) % (HighlightMaterialsPool.Count);

        mat.shader = HighlighMaterialOverride.shader;

        // Copying the override's properties first overwrites whatever an earlier use left on this
        // pooled copy, and the setters below then add the source's look on top.
        mat.CopyPropertiesFromMaterial(HighlighMaterialOverride);

        // With copyAllTextures, the source colour goes to _DefaultColor at full alpha. Otherwise
        // it becomes the main colour with the requested alpha.
        if (copyAllTextures)
        {
            SetSharedMaterialColor(sharedMaterial, mat);
        }
        else
        {
            SetSharedMaterialColorWithAlpha(sharedMaterial, alpha, mat);
        }

        SetSharedMaterialTexture(sharedMaterial, mat);

        SetSharedMaterialMetallic(sharedMaterial, mat);
        SetSharedMaterialStandardSmoothness(sharedMaterial, mat);
        SetSharedMaterialMetallicSmoothness(sharedMaterial, mat);
        SetSharedMaterialSmoothness(sharedMaterial, mat);

        SetSharedMaterialOverlay(overlayWeight, mat);

        SetSharedEmission(sharedMaterial, alpha, mat);
        changedMaterials[sharedMaterial] = mat;
        return changedMaterials[sharedMaterial];
    }

    /// <summary>
    /// Each setter below catches its own exception and logs a warning, so a failure on one property
    /// still lets the rest of CreateNewMaterial run.
    /// </summary>
    private static void SetSharedMaterialOverlay(float overlayWeight, Material material)
    {
        try
        {
            material.SetFloat(OverlayWeightProperty, overlayWeight);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting overlay");
            Debug.LogWarning(e);
        }
    }

    private static void
        SetSharedMaterialColorWithAlpha(Material sharedMaterial, float alpha, Material material)
    {
        try
        {
            // Keeps the source RGB and applies the caller's alpha. For example, a red source with
            // alpha 0.2 gives (1, 0, 0, 0.2).
            material.color = new Color(sharedMaterial.color.r, sharedMaterial.color.g, sharedMaterial.color.b, alpha);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting color with alpha");
            Debug.LogWarning(e);
        }
    }

    private static readonly int EmissionColorProperty = Shader.PropertyToID("_EmissionColor");
    private static readonly int EmissionProperty = Shader.PropertyToID("_Emission");

    private static void SetSharedEmission(Material sharedMaterial, float alpha, Material material)
    {
        try
        {
            // The _Emission float follows the source's _EMISSION keyword. When the keyword is off,
            // the emission colour stays as copied from the override.
            bool isEmissionEnabled = sharedMaterial.IsKeywordEnabled("_EMISSION");
            material.SetFloat(EmissionProperty, isEmissionEnabled ? 1 : 0);

            if (!isEmissionEnabled)
            {
                return;
            }

            // A source without _EmissionColor contributes black, and alpha still comes from the
            // caller.
            Color emissionColor = sharedMaterial.HasProperty(EmissionColorProperty)
                ? sharedMaterial.GetColor(EmissionColorProperty)
                : Color.black;
            material.SetColor(EmissionColorProperty, new Color(emissionColor.r, emissionColor.g, emissionColor.b, alpha));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting emission");
            Debug.LogWarning(e);
        }
    }

    private static readonly int SmoothnessProperty = Shader.PropertyToID("_Glossiness");
    private static void SetSharedMaterialSmoothness(Material sharedMaterial, Material material)
    {
        try
        {
            // Smoothness falls back to 0 when the source has no _Glossiness.
            float smoothness = sharedMaterial.HasProperty(SmoothnessProperty)
                ? sharedMaterial.GetFloat(SmoothnessProperty)
                : 0;
            material.SetFloat(SmoothnessProperty, smoothness);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting smoothness");
            Debug.LogWarning(e);
        }
    }

    private static readonly int StandardMetallicGlossTextureProperty = Shader.PropertyToID("_MetallicGlossMap");
    private static readonly int StandardMetallicTextureProperty = Shader.PropertyToID("_MetallicTex");
    private static void SetSharedMaterialMetallicSmoothness(Material sharedMaterial, Material material)
    {
        try
        {
            // The source's metallic-gloss texture, or null when it has none, is written to both
            // slots. A missing source texture therefore clears any texture the override left
            // there.
            Texture metallicTexture = sharedMaterial.HasProperty(StandardMetallicGlossTextureProperty)
                ? sharedMaterial.GetTexture(StandardMetallicGlossTextureProperty)
                : null;
            material.SetTexture(StandardMetallicGlossTextureProperty, metallicTexture);
            material.SetTexture(StandardMetallicTextureProperty, metallicTexture);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting metallic smoothness");
            Debug.LogWarning(e);
        }
    }

    private static readonly int StandardSmoothnessProperty = Shader.PropertyToID("_SmoothnessTextureChannel");
    private static void SetSharedMaterialStandardSmoothness(Material sharedMaterial, Material material)
    {
        try
        {
            // Falls back to 0.5 when the source lacks the property, as metallic does below.
            float standardSmoothness = sharedMaterial.HasProperty(StandardSmoothnessProperty)
                ? sharedMaterial.GetFloat(StandardSmoothnessProperty)
                : 0.5f;
            material.SetFloat(StandardSmoothnessProperty, standardSmoothness);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting standard smoothness");
            Debug.LogWarning(e);
        }
    }

    private static readonly int MetallicProperty = Shader.PropertyToID("_Metallic");
    private static void SetSharedMaterialMetallic(Material sharedMaterial, Material material)
    {
        try
        {
            float metallicValue = sharedMaterial.HasProperty(MetallicProperty)
                ? sharedMaterial.GetFloat(MetallicProperty)
                : 0.5f;
            material.SetFloat(MetallicProperty, metallicValue);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting metallic");
            Debug.LogWarning(e);
        }
    }

    private static readonly int TextureProperty = Shader.PropertyToID("_MainTex");
    private static void SetSharedMaterialTexture(Material sharedMaterial, Material material)
    {
        try
        {
            // When the source has no _MainTex, the texture copied from the override stays in
            // place.
            if (!sharedMaterial.HasProperty(TextureProperty)) return;

            Texture tex = sharedMaterial.mainTexture;
            material.SetTexture(TextureProperty, tex);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting texture");
            Debug.LogWarning(e);
        }
    }

    private static readonly int ColorProperty = Shader.PropertyToID("_Color");
    private static readonly int DefaultColorProperty = Shader.PropertyToID("_DefaultColor");
    private static void SetSharedMaterialColor(Material sharedMaterial, Material material)
    {
        try
        {
            // Writes only _DefaultColor, and only when the source has _Color.
            if (!sharedMaterial.HasProperty(ColorProperty)) return;

            Color color = new Color(sharedMaterial.color.r, sharedMaterial.color.g, sharedMaterial.color.b, 1f);
            material.SetColor(DefaultColorProperty, color);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error setting color");
            Debug.LogWarning(e);
        }
    }

    private static readonly int OverlayWeightProperty = Shader.PropertyToID("_OverlayWeight");

    /// <summary>
    /// Records the materials whose overlay weight hover raised, so that hover exit resets exactly
    /// those. It is static and shared by every instance.
    /// </summary>
    private static readonly List<Material> hoverChangedMaterials = new List<Material>();

    private void ChangeHoverState(bool isHovered)
    {
        // On exit, each recorded material goes back to overlay 0 and the list is cleared;
        // materials destroyed in the meantime are skipped.
        if (!isHovered)
        {
            foreach (var changed in hoverChangedMaterials)
            {
                if (changed != null) changed.SetFloat(OverlayWeightProperty, 0);
            }
            hoverChangedMaterials.Clear();
            return;
        }

        // A highlighted instance ignores hover enter, while other instances still react to it.
        if (Highlighted)
        {
            return;
        }

        // Covers every renderer tracked by any instance, and touches only materials that have an
        // overlay property currently at 0.
        var mats = from renderer in AllHighlightData.Keys where renderer != null select renderer.sharedMaterials;
        var mats2 = mats.SelectMany(x => x);
        var toChange = from mat in mats2 where mat.HasProperty(OverlayWeightProperty) && mat.GetFloat(OverlayWeightProperty) == 0 select mat;

        foreach (Material mat in toChange)
        {
            // Overlay weight takes the material's colour alpha, so alpha 0.2 gives weight 0.2.
            var alpha = mat.color.a;
            mat.SetFloat(OverlayWeightProperty, alpha);
            hoverChangedMaterials.Add(mat);
        }
    }

    private void OnMouseEnter()
    {
        OnHoveredStateChanged?.Invoke(true);
    }

    private void OnMouseExit()
    {
        OnHoveredStateChanged?.Invoke(false);
    }

    private void HighlightNotAR(bool turnOffColliders = false, bool copyTextures = false, float overlayWeight = 0.00f, float alpha = 0.2f)
    {
        // Counts the pool copies taken in this call, so the pool can be grown before they run out.
        int newMaterials = 0;

        foreach (Renderer objRenderer in renderers)
        {
            if (!AllHighlightData.ContainsKey(objRenderer)) continue;

            // Renderers with no first material or with a TextMeshPro shader keep their materials
            // and counter unchanged.
            if (objRenderer.sharedMaterial == null) continue;
            if (objRenderer.sharedMaterial.shader.name.Contains("TextMeshPro")) continue;

            HighlightData d = AllHighlightData[objRenderer];

            // A renderer with a count above 0 is only retuned: each of its current materials gets
            // the new overlay weight and alpha, and no copies are taken.
            if (AllHighlightDataCounters[objRenderer] > 0)
            {
                var mats = objRenderer.sharedMaterials;
                foreach (var item in mats)
                {
                    SetSharedMaterialOverlay(overlayWeight, item);
                    item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
                }
                continue;
            }

            AllHighlightDataCounters[objRenderer] = 1;

            Material[] materials = new Material[objRenderer.sharedMaterials.Length];
            for (int x = 0; x < materials.Length; x++)
            {
                // Adds 10 copies of the override once this call has used as many copies as the
                // pool holds. With an empty pool this happens on the first slot, so the pool is
                // never empty when CreateNewMaterial reads it.
                if (newMaterials >= HighlightMaterialsPool.Count)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        HighlightMaterialsPool.Add(Instantiate(HighlighMaterialOverride));
                    }
                }
                // A null source slot gives null, so that slot stays empty.
                materials[x] = CreateNewMaterial(ref newMaterials, objRenderer.sharedMaterials[x], copyTextures,
                    overlayWeight, alpha);
            }

            objRenderer.sharedMaterials = materials;

            // Colliders are disabled here only when requested, and Unhighlight re-enables them
            // only when it is called with true.
            if (turnOffColliders && d.ColliderRef)
            {
                d.ColliderRef.enabled = false;
            }
        }

        Highlighted = true;
    }

    [ContextMenu("Unhighlight")]
    public void Unhighlight()
    {
        Unhighlight(false);
    }

    public void Unhighlight(bool turnOffColliders = false)
    {
        // Does nothing unless this instance is marked as highlighted.
        if (!Highlighted)
            return;

        changedMaterials.Clear();

        Highlighted = false;

        foreach (Renderer objRenderer in renderers.Where(r => r != null))
        {
            if (IsAROpenWithoutMeshes)
            {
                objRenderer.enabled = false;
            }

            // Counters go down but never below 0. For example, 2 becomes 1 and the renderer is
            // left to its other holder, while 1 becomes 0 and the restore runs.
            if (AllHighlightDataCounters.ContainsKey(objRenderer))
            {
                if (AllHighlightDataCounters[objRenderer] > 0)
                {
                    AllHighlightDataCounters[objRenderer]--;
                }

                if (AllHighlightDataCounters[objRenderer] > 0)
                {
                    continue;
                }
            }

            if (AllHighlightData.ContainsKey(objRenderer))
            {
                HighlightData d = AllHighlightData[objRenderer];
                // Puts back the recorded materials. The collider gets its recorded state back only
                // when turnOffColliders is true.
                objRenderer.sharedMaterials = d.Mats;
                if (turnOffColliders && d.ColliderRef)
                {
                    d.ColliderRef.enabled = d.IsColliderOn;
                }
                if (d.ColliderRef)
                {
                    if (IsXray) SELVEVIK.Generic.MaterialManager.OnXrayStateDetailed?.Invoke(d.ColliderRef, false);
                    else OnHighlightStateDetailed?.Invoke(d.ColliderRef, false);
                }

            }
            // Removing both entries means a later Init records this renderer's state again from
            // scratch.
            AllHighlightData.Remove(objRenderer);
            AllHighlightDataCounters.Remove(objRenderer);
        }
    }


    /// <summary>
    /// Passing true also restores the recorded collider states when the component is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        OnHoveredStateChanged -= ChangeHoverState;
        Unhighlight(true);
    }



    /// <summary>
    /// The first enable runs Init and highlights only when HighlightOnStart is set. Every later
    /// enable highlights again without collecting renderers anew.
    /// </summary>
    public void OnEnable()
    {
        if (!WasInit)
        {
            Init();
            if (!Highlighted && HighlightOnStart)
            {
                Highlight();
            }
        }
        else
        {
            Highlight();
        }
    }


    public class DataContainer
    {
        public HighlightData data;
        public int count;

        public DataContainer(HighlightData data, int count)
        {
            this.data = data;
            this.count = count;
        }
    }
}



/// <summary>
/// State that Init records for one renderer: its GameObject, name, original materials, collider
/// with its enabled flag, and the layer it had at that time.
/// </summary>
[Serializable]
public class HighlightData
{
    public GameObject g;
    public string Name = "";
    public Material[] Mats;
    public Collider ColliderRef;
    public bool IsColliderOn;
    public int InitialLayer;
}
