/*
 * Keeps UI material categories in step with scriptable material dictionaries: a local "My
 * Materials" category, a workspace "Shared Materials" category, and one category per library
 * group. Each dictionary change runs one merge that appends materials whose guid is not yet
 * listed, skipping workspace material references. The same merge then drops listed materials whose
 * guid is gone or marked deleted, and fires the category's change callback only if something
 * moved. Start builds the two fixed categories and runs every handler once, while OnEnable and
 * OnDisable attach and detach the change handlers. Turning the used-materials filter on publishes
 * the ids of materials that have parts.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorCategoriesController : MonoBehaviour
    {
        /// <summary>
        /// Local materials keyed by guid; feeds "My Materials" and is also the only source scanned
        /// by the used-materials filter.
        /// </summary>
        [SerializeField] private ScriptableVariable<Dictionary<string, LocalMaterialData>> guidToMaterialDataDictionary;
        [SerializeField] private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
        /// <summary>
        /// Category list shared with the UI; library categories are appended here and listeners are
        /// told through Notify.
        /// </summary>
        [SerializeField] private ScriptableVariable<List<LocalUICategoryData>> uiCategoryMaterialItems;
        [SerializeField] private ScriptableVariable<LocalUICategoryData> localMaterialsCategory;
        [SerializeField] private ScriptableVariable<LocalUICategoryData> workSpaceMaterialsCategory;
        [SerializeField] private ScriptableVariable<LibraryMaterialsData> libraryMaterialDataDictionary;
        [SerializeField] private ScriptableVariable<bool> isFilterUsedMaterialsVariable;
        
        [SerializeField] private ScriptableEventInvoker<List<string>> filterOnlyUsedGuidsEvent;
        
        /// <summary>
        /// Both accessors go through uiCategoryMaterialItems.Value, so this property and that field
        /// always refer to the same list.
        /// </summary>
        private List<LocalUICategoryData> uiMaterialCategoriesList
        {
            get => uiCategoryMaterialItems.Value;
            set => uiCategoryMaterialItems.Value = value;
        }

        private void Start()
        {
            // Categories are reset before the handlers run so the first fill
            // starts from empty lists.
            uiMaterialCategoriesList = new List<LocalUICategoryData>();

            localMaterialsCategory.Value = new LocalUICategoryData("My Materials", LocalUICategoryData.CATEGORY_TYPE.SHARED_TO_PARENT);
            workSpaceMaterialsCategory.Value = new LocalUICategoryData("Shared Materials", LocalUICategoryData.CATEGORY_TYPE.DEFAULT);

            // The local dictionary is only created when missing so existing contents are kept; the
            // local category is then filled from it and grows through later change
            // events.
            if (guidToMaterialDataDictionary.Value == null)
            {
                guidToMaterialDataDictionary.Value = new Dictionary<string, LocalMaterialData>();
            }

            // Each handler merges the dictionary's current contents into its category; a null
            // workspace dictionary is skipped by the merge's null check.
            OnWorkSpaceMaterialDataDictionaryChanged(workSpaceMaterialDataDictionary.Value);
            OnMaterialDataDictionaryChanged(guidToMaterialDataDictionary.Value);

            // A null library value returns early, so no library categories exist until the library
            // variable changes.
            AddLibraryCategories(libraryMaterialDataDictionary.Value);
        }

        private void OnEnable()
        {
            InitializeEvents();
        }

        private void OnDisable()
        {
            UnInitializeEvents();
        }

        private void InitializeEvents()
        {
            guidToMaterialDataDictionary.OnValueChanged += OnMaterialDataDictionaryChanged;
            workSpaceMaterialDataDictionary.OnValueChanged += OnWorkSpaceMaterialDataDictionaryChanged;
            libraryMaterialDataDictionary.OnValueChanged += AddLibraryCategories;
            isFilterUsedMaterialsVariable.OnValueChanged += OnFilterUsedMaterials;
        }

        private void UnInitializeEvents()
        {
            guidToMaterialDataDictionary.OnValueChanged -= OnMaterialDataDictionaryChanged;
            workSpaceMaterialDataDictionary.OnValueChanged -= OnWorkSpaceMaterialDataDictionaryChanged;
            libraryMaterialDataDictionary.OnValueChanged -= AddLibraryCategories;
            isFilterUsedMaterialsVariable.OnValueChanged -= OnFilterUsedMaterials;
        }

        private void OnWorkSpaceMaterialDataDictionaryChanged(Dictionary<string, LocalMaterialData> obj)
        {
           AddMaterialsToUICategory(obj, workSpaceMaterialsCategory.Value); 
        }

        private void OnMaterialDataDictionaryChanged(Dictionary<string, LocalMaterialData> obj)
        {
           AddMaterialsToUICategory(obj, localMaterialsCategory.Value); 
        }

        private void AddLibraryCategories(LibraryMaterialsData libraryData)
        {
            if (libraryData == null)
            {
                return;
            }
            
           foreach (var category  in libraryData.LibraryMaterialsDictionary)
           {
               AddLibraryCategory(category.Key, category.Value);          
            }
           
           // Notify runs once after the whole library pass rather than once per category, even if
           // no category was added.
           uiCategoryMaterialItems.Notify();
        }

        private void AddLibraryCategory(string name, Dictionary<string, LocalMaterialData> materialDictionary)
        {
            LocalUICategoryData category = new LocalUICategoryData(name, LocalUICategoryData.CATEGORY_TYPE.SHARED) ;
            // A category already present returns before its materials are merged, so a later
            // library update does not refresh materials of an existing group; whether a freshly
            // built instance matches depends on LocalUICategoryData's equality.
            if (uiCategoryMaterialItems.Value.Contains(category))
            {
                return;
            }
            
            uiMaterialCategoriesList.Add(category);
            AddMaterialsToUICategory(materialDictionary, category);
            
        }

        private void AddMaterialsToUICategory(Dictionary<string,LocalMaterialData> materialDictionary, LocalUICategoryData categoryData)
        {
            if (materialDictionary == null)
            {
                return;
            }
            
            bool hasChanged = false;
            foreach (var materialData in materialDictionary)
            {
                // Adds only guids not yet listed; for example, with dictionary keys A, B and
                // listed A, only B is added, unless B is a workspace material reference.
                if (!IsGuidInCategory(materialData.Key, categoryData) && !MaterialEditorUtilities.IsWorkspaceMaterialReference(materialData.Value))
                {
                    categoryData.materials.Add(CreateNewUIMaterialData(materialData.Value.GetMaterial(),
                        materialData.Value.Name, materialData.Key));
                    hasChanged = true;
                }
            }

            // The delete pass runs even when nothing was added, so removals alone still trigger
            // the change callback.
            bool deleteChange = DeleteMissingGuidsFromCategory(materialDictionary, categoryData);

            if (hasChanged || deleteChange)
            {
                categoryData.OnMaterialListChanged?.Invoke();
            }
        }

        private bool DeleteMissingGuidsFromCategory(Dictionary<string, LocalMaterialData> materialDictionary, LocalUICategoryData categoryData)
        {
            bool deletedChanges = false;

            // Walking backwards keeps indexes of unvisited items valid while items are removed.
            for (int i = categoryData.materials.Count - 1; i >= 0; i--)
            {
                LocalUIMaterialData localUIMaterialData = categoryData.materials[i];
                // ContainsKey is checked first, so the indexer only runs for guids that exist; a
                // present entry flagged IsDeleted is removed too.
                if (!materialDictionary.ContainsKey(localUIMaterialData.Guid) || materialDictionary[localUIMaterialData.Guid].IsDeleted)
                {
                    categoryData.materials.Remove(localUIMaterialData);
                    deletedChanges = true;
                }
            }

            return deletedChanges;
        }

        private bool IsGuidInCategory(string guid, LocalUICategoryData categoryData)
        {
            // Linear scan, so merging n materials into a category of m costs about n times m
            // comparisons.
            return categoryData.materials.Any(material => material.Guid == guid);
        }

        private LocalUIMaterialData CreateNewUIMaterialData(Material material, string materialName, string guid) 
            => new LocalUIMaterialData(material, materialName, guid);

        private void OnFilterUsedMaterials(bool state)
        {
            // A false value publishes nothing, so turning the filter off sends no event from here.
            if (state)
            {
                List<string> onlyUsedGuids = GetOnlyUsedGuids(guidToMaterialDataDictionary.Value);
                filterOnlyUsedGuidsEvent.Invoke(onlyUsedGuids);
            }
        }

        private List<string> GetOnlyUsedGuids(Dictionary<string, LocalMaterialData> localDictionary)
        {
            List<string> onlyUsedGuids = new List<string>();
            foreach(var materialData in localDictionary)
            {
                // Only materials with at least one part count as used; a material with an empty
                // parts set is left out.
                if(materialData.Value.GetPartsHashSet().Count > 0)
                {
                    // For workspace materials the published id is workspaceMaterialID rather than
                    // the dictionary key, so the list can mix both kinds of id and repeat an id
                    // that several entries share.
                    LocalWorkspaceMaterialData localWorkspaceMaterialData = materialData.Value as LocalWorkspaceMaterialData;
                    if(localWorkspaceMaterialData != null)
                    {
                        onlyUsedGuids.Add(localWorkspaceMaterialData.workspaceMaterialID);
                    }
                    else
                    {
                        onlyUsedGuids.Add(materialData.Key);
                    }
                }
            }
            return onlyUsedGuids;
        }
    }
}
