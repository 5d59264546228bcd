/*
 * Wires six scriptable editing events directly to methods on four editor services, and owns a
 * holder object for deleted objects. Awake creates the holder as an inactive child of this
 * component's object and publishes its transform through a scriptable variable; OnDestroy destroys
 * it.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public class ModelEditingController : MonoBehaviour
    {
        #region Serialized Fields
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Transform> deletedObjectsHolder;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener exportPartsEvent;
        [SerializeField] private ScriptableEventListener duplicatePartsEvent;
        [SerializeField] private ScriptableEventListener deletePartsEvent;
        [SerializeField] private ScriptableEventListener copySelectionEvent;
        [SerializeField] private ScriptableEventListener cutSelectionEvent;
        [SerializeField] private ScriptableEventListener pasteCopiedPartsEvent;

        [Header("Services")]
        [SerializeField] private ModelDeletionEditor modelDeletionEditor;
        [SerializeField] private ModelDuplicationEditor modelDuplicationEditor;
        [SerializeField] private ModelPartialExportEditor modelPartialExportEditor;
        [SerializeField] private ModelCopyPasteEditor modelCopyPasteEditor;
        
        #endregion

        #region Mono Behaviour Methods

        private void Awake()
        {
            // Each event calls its service method directly, so this class adds no logic of its own
            // between the event and the edit.
            exportPartsEvent.Connect(this, modelPartialExportEditor.ExportSelection);
            duplicatePartsEvent.Connect(this, modelDuplicationEditor.DuplicateParts);
            deletePartsEvent.Connect(this, modelDeletionEditor.DeleteParts);
            copySelectionEvent.Connect(this, modelCopyPasteEditor.Copy);
            cutSelectionEvent.Connect(this, modelCopyPasteEditor.Cut);
            pasteCopiedPartsEvent.Connect(this, modelCopyPasteEditor.Paste);

            CreateDeletedPartsHolder();
        }

        private void OnDestroy()
        {
            // Reads the shared variable, so it destroys whatever transform the variable holds at
            // destroy time.
            Destroy(deletedObjectsHolder.Value.gameObject);
        }

        #endregion

        #region Custom Methods

        private void CreateDeletedPartsHolder()
        {
            // Overwrites any earlier value of the shared variable with a holder that is new for
            // this instance.
            deletedObjectsHolder.Value = new GameObject("DeletedObjectsHolder").transform;
            // As a child, the holder sits in the same scene and hierarchy as this component.
            deletedObjectsHolder.Value.transform.parent = transform;
            // Because the holder is inactive, anything placed under it is inactive in the
            // hierarchy and so not rendered.
            deletedObjectsHolder.Value.gameObject.SetActive(false);
        }

        #endregion
    }
}
