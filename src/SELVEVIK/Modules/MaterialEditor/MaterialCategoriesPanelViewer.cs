/*
 * Builds the material library panel from a shared list of category data, creating one category
 * view per entry and placing local categories and all other categories in separate content
 * holders. It follows the shared open flag to show or hide itself, and its close button clears
 * that flag. Both shared values are subscribed in Start and unsubscribed in OnDestroy.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialCategoriesPanelViewer : MonoBehaviour
    {
        [SerializeField] MaterialsCategoryViewer materialCategoryPrefab = default;
        [SerializeField] GameObject categoryPanelContentHolder = default;
        [SerializeField] GameObject localMaterialsContentHolder = default;
        [SerializeField] FrontlineButton closeButton = default;

        [SerializeField] ScriptableVariable<List<LocalUICategoryData>> uiCategoryMaterialItems = default;
        List<MaterialsCategoryViewer> LibraryCategories;

        [SerializeField] ScriptableVariable<bool> isMaterialsLibraryOpen = default;

        void Start()
        {
            LibraryCategories = new List<MaterialsCategoryViewer>();
            // Builds views for the categories that already exist before subscribing, so entries
            // present before this component starts are not missed.
            OnUICategoryMaterialItemsChanged(uiCategoryMaterialItems.Value);
            uiCategoryMaterialItems.OnValueChanged += OnUICategoryMaterialItemsChanged;
            isMaterialsLibraryOpen.OnValueChanged += OnIsMaterialsLibraryOpenChanged;
            // Assigned after the handler is attached, so any change notification from this
            // assignment reaches the handler that toggles the panel.
            isMaterialsLibraryOpen.Value = false;

            closeButton.clicked += () => { isMaterialsLibraryOpen.Value = false; };
        }

        void OnIsMaterialsLibraryOpenChanged(bool state)
        {
            gameObject.SetActive(state);
        }

        void OnDestroy()
        {
            uiCategoryMaterialItems.OnValueChanged -= OnUICategoryMaterialItemsChanged;
            isMaterialsLibraryOpen.OnValueChanged -= OnIsMaterialsLibraryOpenChanged;
        }

        void OnUICategoryMaterialItemsChanged(List<LocalUICategoryData> categories)
        {
            if (uiCategoryMaterialItems.Value == null) return;
            // The template is active only while it is being cloned, so the copies start active
            // while the template itself stays hidden.
            materialCategoryPrefab.gameObject.SetActive(true);
            // Starts at the number of views already built, so only entries appended since the last
            // call get a view: with 3 views and 5 categories, only indices 3 and 4 are added.
            for (int uiIdx = LibraryCategories.Count; uiIdx < categories.Count; uiIdx++)
            {
                AddCategory(categories[uiIdx]);
            }
            materialCategoryPrefab.gameObject.SetActive(false);
        }

        void AddCategory(LocalUICategoryData data)
        {
            GameObject contentHolder = data.categoryType == LocalUICategoryData.CATEGORY_TYPE.Local ? localMaterialsContentHolder : categoryPanelContentHolder;
            MaterialsCategoryViewer newMaterialCategory = Instantiate(materialCategoryPrefab, contentHolder.transform);
            newMaterialCategory.SetCategoryInterface(data);
            LibraryCategories.Add(newMaterialCategory);
        }
    }
}
