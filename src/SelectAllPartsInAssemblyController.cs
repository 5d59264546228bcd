/*
 * Responds to the select-all-parts event by taking every selected object, finding all
 * InteractableObject components beneath it, and publishing their starting materials keyed by
 * identifier. A second routine runs the same search and turns it into a selection change for the
 * parts that carry a MeshRenderer.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using UnityEngine;

public class SelectAllPartsInAssemblyController : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<Dictionary<string, GameObject>> selectedInteractableGameObjects;

    [SerializeField]
    private ScriptableVariable<Dictionary<string, List<Material>>> selectedInteractableMaterials;

    [SerializeField]
    private ScriptableEventListener onSelectAllPartsInAssemblyButtonPressedEvent;

    private void Start()
    {
        onSelectAllPartsInAssemblyButtonPressedEvent += SelectAllPartsInAssemblyMaterials;
    }

    private void OnDestroy()
    {
        onSelectAllPartsInAssemblyButtonPressedEvent -= SelectAllPartsInAssemblyMaterials;
    }

    private void SelectAllPartsInAssemblyMaterials()
    {
        var duplicateDictionary = new Dictionary<string, List<Material>>();
        foreach (var kpvPair in selectedInteractableGameObjects.Value)
        {
            foreach (var interactableObject in kpvPair.Value.GetComponentsInChildren<InteractableObject>())
            {
                // TryGetComponent returns the first InteractableObject on that GameObject, which
                // is the same component unless the object carries several.
                if (interactableObject.gameObject.TryGetComponent(out InteractableObject io))
                {
                    // Keyed by Identifier, so a part reached from two selected roots is stored
                    // once; ToList makes a new list of the materials.
                    duplicateDictionary[interactableObject.Identifier] = io.StartMaterials.ToList();
                }
            }
        }

        // An empty result leaves the previous selection materials unchanged instead of publishing
        // an empty dictionary.
        if (duplicateDictionary.Count > 0)
        {
            selectedInteractableMaterials.Value = duplicateDictionary;
        }
    }

    private void SelectAllPartsInAssembly()
    {
        var interactable = new List<InteractableObject>();
        foreach (var kpvPair in selectedInteractableGameObjects.Value)
        {
            foreach (var interactableObject in kpvPair.Value.GetComponentsInChildren<InteractableObject>())
            {
                // Only parts with a MeshRenderer on the same object are added to the selection.
                if (interactableObject.gameObject.TryGetComponent(out MeshRenderer meshRenderer))
                {
                    interactable.Add(interactableObject);
                }
            }
        }

        new SelectionChangedCommand(interactable.Select(item => item.HolderRef)).Execute();
    }
}
