/*
 * Applies and reverts visual states on interactable parts looked up by ID, and registers their
 * starting materials with material editor data. Greying swaps each renderer slot for one shared
 * material and disables the collider. Reversing copies slots back from the part's StartMaterials
 * and re-enables the collider. Highlighting removes any XRHighlight component and asks the parts
 * list manager to highlight the part's holder a frame later. The register and unregister overloads
 * resolve IDs or GameObjects to interactables, look up each start material in the shared
 * material-to-data dictionary, and add or remove the (slot index, identifier) pair on the matching
 * data.
 */
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;
using UnityEngine;
using System.Linq;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Runtime.SearchSettings;

[CreateAssetMenu(menuName = "Scriptable Services/InteractableObject Material Service")]
public class InteractableObjectMaterialImplementation : Frontline.ScriptableData.InteractableObjectMaterialService
{
    /// <summary>
    /// Keyed by material; start materials missing from this map are skipped during registration and
    /// unregistration.
    /// </summary>
    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<System.Collections.Generic.Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary;
    [SerializeField] private Material grayedOutMaterial;

    public override void GrayOutPart(string interactableID)
    {
        var interactable = InteractableObject.Get(interactableID);
        
        if (interactable == null)
        {
            return;
        }

        if (interactable.gameObject.TryGetComponent(out Renderer renderer))
        {
            // The slot count is kept: a renderer with 3 materials gets an array of 3 copies of
            // grayedOutMaterial. The originals are not stored here; reversal reads StartMaterials
            // instead.
            renderer.sharedMaterials = Enumerable.Repeat(grayedOutMaterial, renderer.sharedMaterials.Length).ToArray();
        }

        if (interactable.gameObject.TryGetComponent(out Collider col))
        {
            // Disabled so the greyed part cannot be hit; ReversePartMaterials turns it back on.
            col.enabled = false;
        }
    }

    public override void ReversePartMaterials(string interactableID)
    {
        var interactable = InteractableObject.Get(interactableID);

        if (interactable == null)
        {
            return;
        }
        
        // Any Renderer is restored, as greying accepts any; the collider is re-enabled only
        // inside this branch.
        if (interactable.gameObject.TryGetComponent(out Renderer renderer))
        {
            var sharedMaterials = renderer.sharedMaterials;
            
            // This only logs; the loop below still restores every slot that has a start material.
            if (sharedMaterials.Length > interactable.StartMaterials.Length)
            {
                Debug.LogError("Not enough materials to reverse in interactable object ");
            }
       
            // Each slot is copied from StartMaterials by index; slots past the last start material
            // keep what they hold.
            for (int i = 0; i < Mathf.Min(sharedMaterials.Length, interactable.StartMaterials.Length); i++)
            {
                sharedMaterials[i] = interactable.StartMaterials[i];
                renderer.sharedMaterials = sharedMaterials;
            }
            
            if (interactable.gameObject.TryGetComponent(out Collider col))
            {
                col.enabled = true;
            }
        }
    }

    public override bool IsPartSelected(string partID)
    {
        var interactable = InteractableObject.Get(partID);

        // Unknown parts and parts without a holder count as not selected.
        if (interactable == null || interactable.HolderRef == null)
        {
            return false;
        }
        
        return interactable.HolderRef.IsSelected;
    }

    public override void HighLightPart(string interactableID)
    {
        var part = InteractableObject.Get(interactableID);

        if (part == null || part.HolderRef == null)
        {
            return;
        }
        
        if (part.gameObject.TryGetComponent(out XRHighlight xrHighlight))
        {
            // Destroy completes at the end of the frame; the highlight request below runs one
            // frame later, after the component has gone.
            Destroy(xrHighlight);
        }
        
        Functions.instance.CallInXFrames(() => ShowInPartsListManager.instance.HighLightParts(new [] { part.HolderRef }), 1);
    }
    
    public override void RegisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<string> ids)
    {
        // Each ID goes through GetInteractableObject, which gives None for empty or unknown IDs.
        RegisterMaterialsToMaterialEditor(ids.Bind(GetInteractableObject));
    }

    public override void RegisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<GameObject> gameObjects)
    {
        RegisterMaterialsToMaterialEditor(gameObjects.Bind(GetInteractableObject));
    }

    public override void UnregisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<string> ids)
    {
        UnregisterMaterialsToMaterialEditor(ids.Bind(GetInteractableObject));
    }
    
    public override void UnregisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<GameObject> gameObjects)
    {
        UnregisterMaterialsToMaterialEditor(gameObjects.Bind(GetInteractableObject));
    }
    
    private void RegisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<InteractableObject> interactableObjects)
    {
        ChangeMaterialEditorData(interactableObjects, (data, part) => data.AddPart(part));
    }

    private void UnregisterMaterialsToMaterialEditor(System.Collections.Generic.IEnumerable<InteractableObject> interactableObjects)
    {
        ChangeMaterialEditorData(interactableObjects, (data, part) => data.RemovePart(part));
    }
    
    private void ChangeMaterialEditorData(System.Collections.Generic.IEnumerable<InteractableObject> interactableObjects, MaterialDataCallback callback) {
        interactableObjects.ForEach(interactable => ChangeMaterialEditorData(interactable, callback));
    }
    
    /// <summary>
    /// The part key is the interactable's own Identifier, whatever ID or GameObject it was found
    /// by.
    /// </summary>
    private void ChangeMaterialEditorData(InteractableObject interactable, MaterialDataCallback callback) {
        interactable.StartMaterials.ForEach(ChangeMaterialEditorData(interactable.Identifier, callback));
    }
    
    private System.Action<Material, int> ChangeMaterialEditorData(string guid, MaterialDataCallback callback)
    {
        // Example: StartMaterials [A, B] with only A in the dictionary gives one callback, with
        // part (0, Identifier); B is skipped.
        return (material, i) =>
        {
            materialToMaterialDataDictionary.Value.LookUp(material).Do(localMaterialData => callback(localMaterialData, (i, guid)));
        };
    }
    
    /// <summary>
    /// part holds the material's slot index in StartMaterials and the interactable's Identifier.
    /// </summary>
    private delegate void MaterialDataCallback(LocalMaterialData data, (int, string) part);

    private Option<InteractableObject> GetInteractableObject(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return Option.None;
        }

        var interactable = InteractableObject.Get(id);
        // A found interactable converts to a filled Option; a null lookup gives None.
        return interactable != null ? interactable : Option.None;
    }

    private Option<InteractableObject> GetInteractableObject(GameObject gameObject)
    {
        // Only the given GameObject itself is checked, not its children or parents.
        return gameObject.TryGetComponent(out InteractableObject interactable) ? interactable : Option.None;
    }
}
