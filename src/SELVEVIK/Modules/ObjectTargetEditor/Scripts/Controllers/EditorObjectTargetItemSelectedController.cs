/*
 * Keeps an id-keyed lookup of the shared object target item list and sets the shared active item
 * when a selection request arrives. Awake subscribes to changes of the list and to the selection
 * request, then builds the lookup once from the current list. Every later list change rebuilds the
 * lookup from scratch, and OnDestroy removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;

namespace SELVEVIK.Modules.ObjectTargetEditor.Scripts.Controllers
{
    public class EditorObjectTargetItemSelectedController : MonoBehaviour
    {
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
        [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
        [SerializeField] private ScriptableVariable<bool> isEditorMode;
        
        //scriptable events
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestSelectObjectTargetItemEvent;
        [SerializeField] private ScriptableEventInvoker activeObjectTargetItemPropertyChangeEvent;
        
        /// <summary>
        /// Keyed by ObjectTargetItemId and rebuilt from objectTargetItemList.Value in Awake and on
        /// each change of that list.
        /// </summary>
        private Dictionary<string,ObjectTargetItem> objectTargetItemDictionary;
        
        
        #region Init
        
        protected void Awake()
        {
            InitEvents();
            CreateDictionary();
        }
        
        private void InitEvents()
        {
            objectTargetItemList.OnValueChanged += CreateDictionary;
            requestSelectObjectTargetItemEvent += OnSelectObjectTargetItem;
        }
        
        private void DeInitEvents()
        {
            objectTargetItemList.OnValueChanged -= CreateDictionary;
            requestSelectObjectTargetItemEvent -= OnSelectObjectTargetItem;
        }

        /// <summary>
        /// When the shared list is null or empty, a null selection is accepted silently; otherwise
        /// a null selection is logged as an error but is still assigned, which clears the active
        /// item.
        /// </summary>
        private void OnSelectObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            //if the object target item list is not empty, but the data is null, then it's an error
            if (objectTargetItemList.Value?.Count > 0 && newObjectTargetItemPropertyChangeData.DataToChange == null)
            {
                Debug.LogError("Object Target Item is null!");
            }
            
            activeObjectTargetItem.Value = newObjectTargetItemPropertyChangeData.DataToChange;
        }

        /// <summary>
        /// The parameter only matches the OnValueChanged callback shape; the contents always come
        /// from objectTargetItemList.Value. Dictionary.Add throws on a repeated ObjectTargetItemId,
        /// so ids in the list must be unique.
        /// </summary>
        private void CreateDictionary(List<ObjectTargetItem> newObjectTargetItemList = null)
        {
            //clear the dictionary if it's not null
            if (objectTargetItemDictionary != null)
            {
                objectTargetItemDictionary.Clear();
            }
            else
            {
                objectTargetItemDictionary = new Dictionary<string, ObjectTargetItem>();
            }
            
            objectTargetItemDictionary = new Dictionary<string, ObjectTargetItem>();
            foreach (var item in objectTargetItemList.Value)
            {
                objectTargetItemDictionary.Add(item.ObjectTargetItemId, item);
            }
        }
        
        #endregion
        
        /// <summary>
        /// Unsubscribing here stops the shared list and the selection event from calling back into
        /// a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            DeInitEvents();
        }
    }
}
