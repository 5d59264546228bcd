/*
 * Gives part duplication undo and redo. The command's constructor already duplicates the selected
 * parts and records each copy's parent. Do puts the copies back under those parents and selects
 * them, and Undo moves them into the deleted objects holder and selects the originals again.
 * isWaiting blocks undo and redo while either step is waiting two frames for the parts catalog to
 * refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Services;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Model Duplication Editor")]
public class ModelDuplicationEditor : ModelEditor
{
    [SerializeField]
    private InteractableObjectsIntegrationService interactableObjectIntegrationService;
    [SerializeField]
    private UIDataIntegrationService uiDataIntegrationService;

    public void DuplicateParts() => new ModelDuplicationCommand(this).Execute();

    private class ModelDuplicationCommand : URBaseCommand
    {
	    private bool isWaiting;
	    private readonly List<string> selection;
	    private List<(Transform, Transform)> originalParents;
	    private List<GameObject> duplicatedParts;
	    private readonly ModelDuplicationEditor editor;
        private bool originalWasDigitalTwinModified;

	    public ModelDuplicationCommand(ModelDuplicationEditor editor)
	    {
		    this.editor = editor;
		    // The selected part ids are copied to a list before the selection is cleared.
		    selection = editor.selectedPartsGameObject.Value.Keys.ToList();
		    editor.ClearPartSelection();
		    duplicatedParts = editor.interactableObjectIntegrationService.DuplicateGameObjects(selection, false);
		    // Parents are recorded right after duplication, so Do can return the copies from the
		    // deleted objects holder after an undo.
		    originalParents = duplicatedParts.Select(e => (e.transform, e.transform.parent)).ToList();
		    editor.uiDataIntegrationService.SetupSpecificModels(duplicatedParts);
		    isWaiting = false;
		    originalWasDigitalTwinModified = editor.wasDigitalTwinModified.Value;
	    }

	    public override bool CanRedo() => !isWaiting;

	    public override bool CanUndo() => !isWaiting;

	    public override void Do() => DoPartsDuplication().Forget();

	    public override void Undo() => UndoPartsDuplication().Forget();

	    private async UniTaskVoid DoPartsDuplication()
	    {
		    isWaiting = true;
            editor.interactableObjectMaterialService.RegisterMaterialsToMaterialEditor(duplicatedParts);
            editor.ClearPartSelection();
		    foreach (var (current, parent) in originalParents)
			    current.parent = parent;
		    editor.refreshPartsCatalogDataEvent.Invoke();
		    // Two frames pass so the refreshed catalog is in place before the copies are selected
		    // by id.
		    await UniTask.Yield();
		    await UniTask.Yield();
		    editor.selectPartsEvent.Invoke(duplicatedParts.Bind(editor.interactableObjectIntegrationService.GetId).ToList());
		    isWaiting = false;
		    editor.wasDigitalTwinModified.Value = true;
        }

	    private async UniTaskVoid UndoPartsDuplication()
	    {
		    isWaiting = true;
            editor.interactableObjectMaterialService.UnregisterMaterialsToMaterialEditor(duplicatedParts);
            editor.ClearPartSelection();
            foreach (var (current, _) in originalParents) current.parent = editor.deletedObjectsHolder.Value;
		    editor.refreshPartsCatalogDataEvent.Invoke();
		    await UniTask.Yield();
		    await UniTask.Yield();
		    editor.selectPartsEvent.Invoke(selection);
		    isWaiting = false;
		    // Undo restores the modified flag to its value when the command was built, instead of
		    // simply clearing it.
		    editor.wasDigitalTwinModified.Value = originalWasDigitalTwinModified;
        }
    }
}
