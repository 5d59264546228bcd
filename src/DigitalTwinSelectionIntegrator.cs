/*
 * Bridges part selection between the parts-list manager and scriptable data. Each selection the
 * manager reports is published as two dictionaries keyed by part identifier: one holding
 * GameObjects, the other starting materials. A request event carrying identifiers sets the
 * manager's selection the other way. Subscriptions made in Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using JetBrains.Annotations;
using SELVEVIK;
using SELVEVIK.Tools;
using UnityEngine;

public class DigitalTwinSelectionIntegrator : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Dictionary<string, List<Material>>> selectedPartsMaterials;
    [SerializeField] private ScriptableVariable<Dictionary<string, GameObject>> selectedPartsGameObject;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<List<string>> requestPartsSelectedEvent;

    private void Start()
    {
        ShowInPartsListManager.instance.OnPartsSelected += OnPartsSelected;
        requestPartsSelectedEvent += OnRequestPartsSelected;
    }

    private void OnDestroy()
    {
        ShowInPartsListManager.instance.OnPartsSelected -= OnPartsSelected;
        requestPartsSelectedEvent -= OnRequestPartsSelected;
    }

    private void OnPartsSelected([CanBeNull] List<InteractableObjectHolder> objectList)
    {
        // A null list publishes empty dictionaries, so listeners see no selection rather than
        // null.
        if (objectList == null)
        {
            selectedPartsGameObject.Value = new Dictionary<string, GameObject>();
            selectedPartsMaterials.Value = new Dictionary<string, List<Material>>();
        }
        else
        {
            // ToDictionary throws ArgumentException if two parts share an identifier.
            selectedPartsGameObject.Value = objectList.ToDictionary(item => item.interactable.Identifier, item => item.interactable.gameObject);
            // ToList copies each part's starting materials into a new list.
            selectedPartsMaterials.Value = objectList.ToDictionary(item => item.interactable.Identifier, item => item.interactable.StartMaterials.ToList());
        }
    }

    private bool ValidateInteractableHolder(InteractableObject interactableObject)
    {
        if (interactableObject.HolderRef != null) return true;
        Debug.LogError($"InteractableObjectHolder is null");
        return false;
    }

    private void OnRequestPartsSelected([CanBeNull] List<string> Interactableids)
    {
        // A null request clears the selection, passing false to ClearSelectedParts.
        if (Interactableids == null)
        {
            ShowInPartsListManager.instance.ClearSelectedParts(false);
        }
        else
        {
            // Parts without a holder are logged and skipped, so the selection holds only the parts
            // that have one.
            var interactableobjectsHolders = Interactableids
                .Select(InteractableObject.Get)
                .Where(ValidateInteractableHolder)
                .Select(interactableObject => interactableObject.HolderRef)
                .ToList();
            ShowInPartsListManager.instance.SetSelectedParts(interactableobjectsHolders);
        }
    }
}
