/*
 * Builds the parts-list holder trees for the scene and hands them to every SceneObjectsListManager
 * set in the inspector. GetRootObjects picks the top objects from all zero-state managers.
 * GetAllSceneManagers clears each manager's holders map, makes a holder per root and fills its
 * subtree with PopulateSceneObjectsInfo. It then stores the roots in RuntimeSceneManager and asks
 * each manager to refresh. While filling, every visited GameObject is mapped to a holder in each
 * manager, and parts-catalog visibility is applied to colliders and renderers.
 */
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Lists.SceneObjects;

namespace SELVEVIK
{
    // Responsible for retrieving and updating all objects in the current scene
    public class SceneObjectsLoader : MonoBehaviour
    {
        [SerializeField] private ScriptableEventListener refreshPartsCatalogDataEvent;
        
        public bool GetAllItemsOnStart = true;
        public List<SceneObjectsListManager> SceneObjectsListManager;
        private void OnDestroy()
        {
            // Each listed manager component is destroyed along with this loader.
            SceneObjectsListManager.ForEach(Destroy);
        }

        private string AllSceneInteractableObjectsJson;

        // Start is called before the first frame update
        void Start()
        {
            if(SceneObjectsListManager != null)
            {
                // Each manager gets a back-reference to this loader before any rebuild is
                // scheduled.
                SceneObjectsListManager.ForEach((manager) =>
                {
                    manager.SceneObjectsLoader = this;
                });
            }

            // The rebuild can run several times from start: two frames later when
            // GetAllItemsOnStart is set, when catalog data and RuntimeSceneManager are both
            // available, and on every refresh event. Each run clears and rebuilds the maps, so a
            // repeated run replaces the earlier results.
            if (GetAllItemsOnStart)
                this.In(2).Frames().Call(GetAllSceneManagers);
            Tools.Functions.instance.ExecuteByCondition(() => PartsCatalogLists.DataCollection != null && RuntimeSceneManager.Instance != null, GetAllSceneManagers, -1);

            ScriptableDataUtils.Connect(refreshPartsCatalogDataEvent, this , GetAllSceneManagers);
        }
        
        private IEnumerable<UnityEngine.GameObject> GetRootObjects()
        {
            foreach (var zeroStateManager in SELVEVIK.Managers.ZeroStateManager.allSceneZeroStateManager)
            {
                // Managers flagged HideInPartsCatalog contribute their direct children as roots
                // instead of themselves, so the manager's own object gets no list entry. The
                // sequence is lazy and is consumed while the rebuild loops over it.
                if (zeroStateManager.HideInPartsCatalog)
                {
                    foreach (var child in zeroStateManager.transform)
                    {
                        yield return ((Transform) child).gameObject;
                    }
                }
                else
                {
                    yield return zeroStateManager.gameObject;
                }
            }
        }
        
        /// <summary>
        /// Gathers all InteractableObject classes in the scene and creates a holder for each one  
        /// </summary>
        public void GetAllSceneManagers()
        {
            // The maps are cleared first, so objects removed since the last run leave no stale
            // entries.
            SceneObjectsListManager.ForEach((manager) =>
            {
                manager.holders?.Clear();
            });
            List<InteractableObjectHolder> SceneInteractableObjects = new List<InteractableObjectHolder>();
            foreach (var gameObject in GetRootObjects())
            {
                InteractableObjectHolder holder = InteractableObjectHolder.CreateHolderFromInteractableObject(gameObject.transform);
                // A holder is still created or reset for a root whose ShowOnPartsList is off, but
                // only roots with the flag on are filled and kept.
                if (holder != null && gameObject.GetComponent<InteractableObject>().ShowOnPartsList)
                {
                    PopulateSceneObjectsInfo(gameObject.transform, holder);
                    SceneInteractableObjects.Add(holder);
                }
            }
            // This list replaces the previous roots wholesale, and it is set before
            // RetrieveDataAndUpdate runs on the managers.
            RuntimeSceneManager.Instance.allSceneInteractableObjects = SceneInteractableObjects;

            SceneObjectsListManager.ForEach((manager) =>
            {
                manager.RetrieveDataAndUpdate();
            });


        }

        /// <summary>
        /// Populate the data of the interactableholders, based on the hirearchy tree decleration 
        /// </summary>
        /// <param name="parentTransform">Parent transform to add the holders </param>
        /// <param name="parentHolder">The parenr interactable holder to add the transforms interactable holders </param>
        /// <param name="stringBuilder">Builder to save the objects names (holders names) that hava text mesh pro elements</param>
        public void PopulateSceneObjectsInfo(Transform parentTransform, InteractableObjectHolder parentHolder, StringBuilder stringBuilder = null)
        {
            if (stringBuilder == null)
                stringBuilder = new StringBuilder();

            SceneObjectsListManager.ForEach((manager) =>
            {
                // The object for this transform, interactable or not, is mapped to the holder that
                // represents it.
                manager.holders[parentTransform.gameObject] = parentHolder;
            });

            parentHolder.interactable.ResetSearchField(stringBuilder);

            foreach (Transform childTransform in parentTransform)
            {
                InteractableObjectHolder holder = InteractableObjectHolder.CreateHolderFromInteractableObject(childTransform);

                // A child without an InteractableObject gets no node of its own. Its descendants
                // attach to the current holder instead, and the child maps to that holder as well.
                if (holder == null)
                {
                    PopulateSceneObjectsInfo(childTransform, parentHolder, stringBuilder);
                    continue;
                }

                var sceneListManager = SceneObjectsListManager.First();
                InteractableObject childInteractableObject = childTransform.GetComponent<InteractableObject>();

                // This parses as inactive OR (grouped AND not editing). Inactive children are
                // always skipped along with their subtree; grouped ones are skipped only outside
                // catalog editing.
                if (!childInteractableObject.gameObject.activeSelf || childInteractableObject.groupParent != null && !sceneListManager.IsEditingPartsCatalog)
                    continue;

                string childholderGuid = holder.ThisInteractableObject.GameobjectGUID;
                // Catalog visibility applies only outside editing, and only to GUIDs present in
                // the catalog data.
                bool isPartExistInPartsCatalog = (sceneListManager == null || !sceneListManager.IsEditingPartsCatalog) && PartsCatalogLists.DataCollection != null && PartsCatalogLists.DataCollection.ContainsKey(childholderGuid);

                // Children with ShowOnPartsList off are neither linked nor recursed into, so their
                // whole subtree is absent from the list.
                if (childInteractableObject.ShowOnPartsList)
                {
                    // Hide Objects in the scene according to the Holder Visibility 
                    if ( isPartExistInPartsCatalog && PartsCatalogLists.DataCollection[childholderGuid].ViewData.Visibility != PartsCatalogViewData.VisibilityType.Displayed)
                    {
                        // Parts that are not Displayed keep their colliders only in the CAD list.
                        // Hidden parts also lose the renderers sitting on InteractableObjects,
                        // again unless it is the CAD list.
                        foreach (MeshCollider childMeshCollider in childTransform.GetComponentsInChildren<MeshCollider>())
                        {
                            childMeshCollider.enabled = PartsCatalogLists.IsCADList;
                        }

                        if (PartsCatalogLists.DataCollection[childholderGuid].ViewData.Visibility == PartsCatalogViewData.VisibilityType.Hidden)
                        {
                            foreach (MeshRenderer meshRenderer in childTransform.GetComponentsInChildren<MeshRenderer>().Where(renderer => renderer.gameObject.GetComponent<InteractableObject>() != null).ToArray())
                            {
                                meshRenderer.enabled = PartsCatalogLists.IsCADList;
                            }
                        }

                        // Outside the CAD list such parts are left out of the tree along with
                        // their subtree. In the CAD list they are still added.
                        if (!PartsCatalogLists.IsCADList)
                        {
                            continue;
                        }
                    }

                    // Both directions are linked before recursing, so the child's own children
                    // hang under it.
                    holder.parent = parentHolder;
                    parentHolder.InteractableObjectChildren.Add(holder);
                    PopulateSceneObjectsInfo(childTransform, holder, stringBuilder);
                }
            }
        }

        /// <summary>
        /// Calculate the total amount of parts for all the groups after updating the sceneObjects. 
        /// </summary>
        public void CalculateTotalParts() {
            SceneObjectsListManager.ForEach((manager) =>
            {
                manager.UpdateTotalParts();
            });
        }
    }
}
