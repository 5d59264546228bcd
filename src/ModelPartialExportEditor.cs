/*
 * Exports the selected parts as a welsania file. The user picks a path, the parts are duplicated
 * under a new parent named after that file, the copies are registered with the UI data service,
 * and the file service saves the parent. The parent and copies are destroyed once saving ends.
 */
using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using System.IO;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using System.Linq;
using SFB;
using Frontline.ScriptableData.Utils;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Model Partial Export Editor")]
public class ModelPartialExportEditor : ModelEditor
{
	[SerializeField]
	private ScriptableEventInvoker unhighlightAllEvent;
	[SerializeField]
	private InteractableObjectsIntegrationService interactableObjectIntegrationService;
	[SerializeField]
    private ScriptableEventInvoker<List<GameObject>, bool> toggleHighlightListener;
	[SerializeField]
    private UIDataIntegrationService uiDataIntegrationService;
	[SerializeField]
    private WELSANIAFileService welsaniaFileService;

	/// <summary>
	/// Exports copies of the selected parts, grouped under one parent named after the chosen file,
	/// to an welsania file.
	/// </summary>
	public void ExportSelection()
	{
		// A null or empty selection returns before any file dialog opens.
		if (selectedPartsGameObject.Value == null || selectedPartsGameObject.Value.Count == 0) return;
		// The default file name comes from the first selected part.
		string destination = StandaloneFileBrowser.SaveFilePanel(
			"Export Digital Twin Part",
			"",
			selectedPartsGameObject.Value.First().Value.name,
			"welsania");

		if (string.IsNullOrEmpty(destination))
		{
			Debug.LogWarning("Export canceled by user or invalid path.");
			return;
		}

		string filename = Path.GetFileNameWithoutExtension(destination); 

		unhighlightAllEvent.Invoke();
		var newParent = new GameObject(filename);
		// The parent stays inactive, so the copies placed under it do not show in the scene.
		newParent.SetActive(false);
		var copies = interactableObjectIntegrationService.DuplicateGameObjects(selectedPartsGameObject.Value.Keys, false);
		foreach (var c in copies)
		{
			c.transform.parent = newParent.transform;
			// Removes every "_Copy" from each copy's name, so the exported parts keep their source
			// names.
			c.name = c.name.Replace("_Copy", "");
		}
		// Highlights the original selected parts again, after the unhighlight at the start.
		toggleHighlightListener.Invoke(selectedPartsGameObject.Value.Values.ToList(), true);
		refreshPartsCatalogDataEvent.Invoke();
		uiDataIntegrationService.SetupSpecificModels(copies);
		// Errors are logged. The temporary parent is destroyed whether the save succeeds or fails.
		welsaniaFileService.Save(destination, newParent)
		               .Fail(Debug.LogError)
		               .Finally(() => Destroy(newParent));
	}
}
