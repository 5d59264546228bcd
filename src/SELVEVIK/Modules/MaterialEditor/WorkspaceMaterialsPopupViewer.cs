/*
 * Shows a popup of actions for one workspace material. A scriptable event opens it with the
 * material's id, which is kept until the next opening. Delete, edit and duplicate each pass that
 * id on through their own string event and then close the popup, while the close button and the
 * background close it without any action. Subscriptions are made in Awake and removed in
 * OnDestroy.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
	public class WorkspaceMaterialsPopupViewer : MonoBehaviour
	{
		[SerializeField] private RectTransform panelTransform = default;
		
		[Header("UI")]
		[SerializeField] private FrontlineButton closeButton = default;
		[SerializeField] private FrontlineButton backgroundCloserButton = default;
		[SerializeField] private FrontlineButton deleteMaterialButton = default;
		[SerializeField] private FrontlineButton editMaterialButton = default;
		[SerializeField] private FrontlineButton duplicateMaterialButton = default;
		
		[Header("Scriptable Objects")]
		[SerializeField] private ScriptableEventInvoker<string> deleteMaterialEvent = default;
		[SerializeField] private ScriptableEventInvoker<string> duplicateWorkSpaceMaterialEvent = default;
		[SerializeField] private ScriptableEventInvoker<string> materialEditEvent = default;
		[SerializeField] private ScriptableEventListener<string> onUIOpenWorkspaceWarningEvent = default;

		
		
		/// <summary>
		/// Holds the id from the latest OpenPopup call. Closing does not clear it, so every action
		/// uses the id the popup was last opened with.
		/// </summary>
		private string materialId;
	
		private void Awake()
		{
			InitializeEvents();
		}

		private void OnDestroy()
		{
			UninitializeEvents();
		}


		private void InitializeEvents()
		{
			onUIOpenWorkspaceWarningEvent += OpenPopup;
			
			closeButton.clicked += ClosePopup;
			backgroundCloserButton.clicked += ClosePopup;
			
			deleteMaterialButton.clicked += DeleteMaterial;
			editMaterialButton.clicked += EditMaterial;
			duplicateMaterialButton.clicked += DuplicateMaterial;
		}
	
		private void UninitializeEvents()
		{
			onUIOpenWorkspaceWarningEvent -= OpenPopup;

			closeButton.clicked -= ClosePopup;
			backgroundCloserButton.clicked -= ClosePopup;
			
			deleteMaterialButton.clicked -= DeleteMaterial;
			editMaterialButton.clicked -= EditMaterial;
			duplicateMaterialButton.clicked -= DuplicateMaterial;
		}


		private void OpenPopup(string materialId)
		{
			this.materialId = materialId;
			TogglePopup(true);
		}

		private void ClosePopup()
		{
			TogglePopup(false);
		}

		/// <summary>
		/// Only the panel object is shown or hidden, so the object holding this component keeps its
		/// event subscriptions while the popup is closed.
		/// </summary>
		private void TogglePopup(bool state)
		{
			panelTransform.gameObject.SetActive(state);
		}
	
		
		
		private void DuplicateMaterial()
		{
			duplicateWorkSpaceMaterialEvent.Invoke(materialId);
			
			ClosePopup();
		}
		
		
		private void EditMaterial()
		{
			materialEditEvent.Invoke(materialId);
			
			ClosePopup();
		}

		private void DeleteMaterial()
		{
			deleteMaterialEvent.Invoke(materialId);

			ClosePopup();
		}
	}
}
