/*
 * Base scriptable object that holds the shared selection, modification and deleted-objects
 * variables, the catalog and selection events, and the material service. The editors derived from
 * it use these, together with a helper that clears the part selection.
 */
using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using UnityEngine;

public class ModelEditor : ScriptableObject
{
    [Header("Scriptable Variables")]
    [SerializeField]
    protected ScriptableVariable<Dictionary<string, GameObject>> selectedPartsGameObject;
    [SerializeField]
    protected ScriptableVariable<bool> wasDigitalTwinModified;
    [SerializeField]
    protected ScriptableVariable<Transform> deletedObjectsHolder;

    [Header("Scriptable Events")]
    [SerializeField]
    protected ScriptableEventInvoker refreshPartsCatalogDataEvent;
    [SerializeField]
    protected ScriptableEventInvoker<List<string>> selectPartsEvent;
    [SerializeField]
    protected InteractableObjectMaterialService interactableObjectMaterialService;

    /// <summary>
    /// Clears the parts list selection and then tells listeners with a null selection.
    /// </summary>
    protected void ClearPartSelection()
    {
	    ShowInPartsListManager.instance.ClearSelectedParts(false);
	    ShowInPartsListManager.instance.OnPartsSelected?.Invoke(null);
    }

}
