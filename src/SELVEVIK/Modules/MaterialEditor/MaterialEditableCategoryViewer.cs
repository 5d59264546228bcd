/*
 * Extends the category viewer for a category that can be edited. The category comes from a shared
 * scriptable variable, every item added is marked editable, and the thumbnail list is kept in step
 * with the category's material list. Start draws the current value and then subscribes, and
 * OnDestroy unsubscribes before the base teardown runs. The add button and the open event are
 * routed through scriptable events keyed by whether this category is the workspace.
 */
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
	public class MaterialEditableCategoryViewer : MaterialsCategoryViewer
	{
		[SerializeField] protected FrontlineButton addNewMaterialButton = default;

		[SerializeField] private ScriptableVariable<LocalUICategoryData> editableCategoryData = default;
		[SerializeField] protected ScriptableEventListener<bool> openEditableCategoryEvent = default;
		[SerializeField] protected ScriptableEventInvoker<bool> addNewStandardMaterialEvent = default;
		[SerializeField] private ScriptableVariable<bool> isMaterialsLibraryOpen = default;

		protected override void Start()
		{
			base.Start();

			SetEditableCategoryInterface(editableCategoryData.Value);

			addNewMaterialButton.gameObject.SetActive(true);

			InitializeEvents();
		}

		protected override void OnDestroy()
		{
			UnInitializeEvents();
			
			base.OnDestroy();
		}

		private void InitializeEvents()
		{
			editableCategoryData.OnValueChanged += SetEditableCategoryInterface;
			addNewMaterialButton.clicked += OnAddNewMaterialButtonClicked;

			openEditableCategoryEvent += OnOpenEditableCategoryEvent;
		}

		private void UnInitializeEvents()
		{
			editableCategoryData.OnValueChanged -= SetEditableCategoryInterface;
			addNewMaterialButton.clicked -= OnAddNewMaterialButtonClicked;

			openEditableCategoryEvent -= OnOpenEditableCategoryEvent;
		}


		/// <summary>
		/// The flags are set on the data before the base adds the item, so the item is built
		/// already marked editable and tagged with this category's workspace state.
		/// </summary>
		protected override void AddMaterialItem(LocalUIMaterialData data) {
			data.isWorkspace = categoryData.IsWorkspace();
			data.isEditable = true;

			base.AddMaterialItem(data);
		}


		private void OnAddNewMaterialButtonClicked()
		{
			addNewStandardMaterialEvent.Invoke(categoryData.IsWorkspace());
		}

		public void SetEditableCategoryInterface(LocalUICategoryData newCategoryData)
		{
			// The guard checks the shared variable, not the argument, so a call made while the
			// variable is empty does nothing.
			if (editableCategoryData.Value == null) {
				return;
			}
			
			categoryIcon.gameObject.SetActive(newCategoryData.IsWorkspace());

			// Plain assignment replaces any callback set earlier, so only the category shown last
			// reports list changes to this viewer.
			newCategoryData.OnMaterialListChanged = OnMaterialListChanged;

			SetCategoryInterface(newCategoryData);
		}

		private void OnMaterialListChanged()
		{
			// Adding runs before deleting. For example, with thumbnails A, B, C and a list of A,
			// C, D, this adds D and requests its thumbnail, then removes and destroys B.
			AddAllNewMaterials();
			
			DeleteAllMissingMaterials();
		}

		private void DeleteAllMissingMaterials()
		{
			for (int i = 0; i < materialItemThumbnailViewers.Count; i++) {
				var thumbnailMaterialData = materialItemThumbnailViewers[i];
				if (categoryData.materials.Any(material => material == thumbnailMaterialData.UIMaterialData) == false) {
					materialItemThumbnailViewers.Remove(thumbnailMaterialData);
					Destroy(thumbnailMaterialData.gameObject);
					// Stepping back after a removal makes the loop check the item that slid into
					// index i, here C moving from 2 to 1.
					i--;
				}
			}
		}

		private void AddAllNewMaterials()
		{
			var materials = new System.Collections.Generic.List<Material>();
			
			foreach (var materialData in categoryData.materials) {
				if (materialItemThumbnailViewers.Any(material =>
					    material.UIMaterialData == materialData) == false) {
					AddMaterialItem(materialData);
					materials.Add(materialData.material);
				}
			}

			// One request carries the materials of every item added in this pass, and it is sent
			// even when that list is empty.
			requestMaterialThumbnailsEvent.Invoke(materials);
		}


		private void OnOpenEditableCategoryEvent(bool isWorkspace)
		{
			// Only the viewer whose workspace flag matches the event's argument opens the library.
			if (isWorkspace == categoryData.IsWorkspace()) {
				isMaterialsLibraryOpen.Value = true;
			}
		}
	}
}
