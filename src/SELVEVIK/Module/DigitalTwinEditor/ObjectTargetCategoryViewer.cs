/*
 * An editor category panel that lists object targets in a dropdown and turns UI actions into
 * request events. The dropdown is rebuilt from the shared item list whenever the list, the active
 * item or an item property changes. Picking an entry or enabling the panel raises a select
 * request. The create button raises a create request with a generated name and a default-tracker
 * flag. Awake turns editor mode on and clears the active item; OnDestroy turns editor mode off and
 * removes the UI listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class ObjectTargetCategoryViewer : DigitalTwinEditorCategory
    {
        [Header("UI")]
        [SerializeField] private FrontlineButton createNewButton;
        [SerializeField] private TMP_Dropdown objectTargetListDropdown;
        [SerializeField] private ObjectTargetItemViewer objectTargetItemViewer;
        
        [Header("Scriptable Variables")]
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
        [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
        [SerializeField] private ScriptableVariable<bool> isEditorMode;
        
        [Header("Scriptable Events")]
        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestSelectObjectTargetItemEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestCreateObjectTargetItemEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestSetNameObjectTargetItemEvent;
        
        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener activeObjectTargetItemPropertyChangeEvent;
        
        /// <summary>
        /// Events are wired and editor mode is set before base.Awake runs. Clearing the active item
        /// here makes the first OnEnable fall back to the first list entry.
        /// </summary>
        protected  override void Awake()
        {
            InitEvents();
            InitEditorMode();
            base.Awake();
        }

        private void OnEnable()
        {
            // The dropdown is rebuilt before the null check, and a null list simply hides it
            // there.
            OnObjectTargetItemsChanged(objectTargetItemList.Value);
            if (objectTargetItemList.Value == null)
            {
                Debug.LogError("objectTargetItemList.Value is null");
                return;
            }
            // If the active item is unset according to IsNull, the first list entry is chosen. An
            // empty list gives null, because ElementAtOrDefault returns the default past the end.
            var selectedItem = activeObjectTargetItem.Value.IsNull() ? objectTargetItemList.Value.ElementAtOrDefault(0) : activeObjectTargetItem.Value;
            requestSelectObjectTargetItemEvent.Invoke(new ObjectTargetItemPropertyChangeData
            {
                DataToChange = selectedItem
            });
        }

        private void InitEvents()
        {
            createNewButton.clicked += OnCreateNew;
            objectTargetListDropdown.onValueChanged.AddListener(OnDropdownSelected);
            objectTargetItemList.Connect(this, OnObjectTargetItemsChanged);
            activeObjectTargetItem.Connect(this, SetSelectedItem);
            activeObjectTargetItemPropertyChangeEvent.Connect(this, OnItemPropertyChange);
        }
        
        /// <summary>
        /// Removes the two UI listeners that InitEvents added.
        /// </summary>
        private void DeInitEvents()
        {
            createNewButton.clicked -= OnCreateNew;
            objectTargetListDropdown.onValueChanged.RemoveListener(OnDropdownSelected);
        }

        private void InitEditorMode()
        {
            isEditorMode.Value = true;
            activeObjectTargetItem.Value = null;
        }
        
        private void DeInitEditorMode()
        {
            isEditorMode.Value = false;
        }
        
        private void OnItemPropertyChange()
        {
            OnObjectTargetItemsChanged(objectTargetItemList.Value);
        }
        
        private void OnCreateNew()
        {
            ObjectTargetItemPropertyChangeData objectTargetItemPropertyChangeData = new ObjectTargetItemPropertyChangeData();
            objectTargetItemPropertyChangeData.DataToChange = null;
            // For example, with Object Target 1 and Object Target 3 in the list, the new name is
            // Object Target 4.
            objectTargetItemPropertyChangeData.NewTitleName = $"Object Target {GetNextItemNumber()}";
            // The new item becomes the default tracker only when no existing item already is one.
            objectTargetItemPropertyChangeData.NewDefaultTracker = !AnyDefaultTrackerExists();
            requestCreateObjectTargetItemEvent.Invoke(objectTargetItemPropertyChangeData);

        }

        private void OnObjectTargetItemsChanged(List<ObjectTargetItem> items)
        {
            // A null or empty list hides the dropdown and leaves its old options in place.
            if (items == null || items.Count == 0)
            {
                SetObjectTargetDropdownVisibility(false);
                return;
            }
            SetObjectTargetDropdownVisibility(true);

            // Default trackers are inserted at the front, so option order can differ from list
            // order. For example, items A and B, where B is the default, give the options B, A.
            List<TMP_Dropdown.OptionData> listItems = new List<TMP_Dropdown.OptionData>();
            foreach (ObjectTargetItem objectTargetItem in items)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(objectTargetItem.ObjectTargetName);
                if (objectTargetItem.DefaultTracker)
                {
                    listItems.Insert(0, option);
                }
                else
                {
                    listItems.Add(option);
                }
            }

            objectTargetListDropdown.options = listItems;
            if (activeObjectTargetItem.Value != null)
            {
                // IndexOf searches the item list and returns -1 when the active item is not in it.
                int index = items.IndexOf(activeObjectTargetItem.Value);
                objectTargetListDropdown.value = index;
            }
            else
            {
                objectTargetListDropdown.value = 0;
            }
            UpdateDropdownDefaultTrackerIcon();
            objectTargetListDropdown.RefreshShownValue();
        }

        
        private void UpdateDropdownDefaultTrackerIcon()
        {
            var items = objectTargetListDropdown.options;
            if (objectTargetItemList.Value != null && objectTargetItemList.Value.Count > 0)
            {
                // Each option is relabelled from the item at the same list index, and " (Base)" is
                // appended for default trackers. For example, a default item named Pump shows as
                // "Pump (Base)".
                for (int i = 0; i < items.Count; i++)
                {
                    var itemData = objectTargetItemList.Value[i];
                    items[i].text = $"{itemData.ObjectTargetName}{(itemData.DefaultTracker ? " (Base)" : "")}";
                }
            }
            // The options are assigned back so the dropdown uses the changed labels.
            objectTargetListDropdown.options = items;
        }

        private void SetObjectTargetDropdownVisibility(bool isVisible)
        {
            objectTargetListDropdown.gameObject.SetActive(isVisible);
        }
        
        private void OnDropdownSelected(int index)
        {
            // An index past the end gives null, and that null is sent on as the item to select.
            ObjectTargetItem objectTargetItem = objectTargetItemList.Value.ElementAtOrDefault(index);

            requestSelectObjectTargetItemEvent.Invoke(new ObjectTargetItemPropertyChangeData
            {
                DataToChange = objectTargetItem
            });
        }

        /// <summary>
        /// The item argument is not used; the whole dropdown is rebuilt from the list and the
        /// active item.
        /// </summary>
        private void SetSelectedItem(ObjectTargetItem item = null)
        {
            OnObjectTargetItemsChanged(objectTargetItemList.Value);
        }

        private int GetNextItemNumber()
        {
            var baseName = "Object Target";
            int maxItemNumber;
            try
            {
                // Takes names that start with "Object Target", strips that text, trims the rest
                // and parses it. Suffixes that are not numbers count as 0. For example, "Object
                // Target 7" gives 7 and "Object Target A" gives 0. DefaultIfEmpty makes a list
                // with no matches give 0.
                maxItemNumber =
                    (from objectTargetItem in objectTargetItemList.Value
                        where objectTargetItem.ObjectTargetName.StartsWith(baseName)
                        select objectTargetItem.ObjectTargetName.Replace(baseName, "").Trim()).Select(name =>
                            int.TryParse(name, out var number) ? number : 0).DefaultIfEmpty(0).Max();
            }
            catch (Exception e)
            {
                // Any exception, such as from a null list or a null name, falls back to 0, so the
                // next number is 1.
                Console.WriteLine(e);
                maxItemNumber = 0;
            }
            return maxItemNumber + 1;
        }
        
        private bool AnyDefaultTrackerExists()
        {
            // Returns false for an empty list.
            return objectTargetItemList.Value.Any(item => item.DefaultTracker);
        }
        
        private void OnDestroy()
        {
            DeInitEvents();
            // Editor mode is turned off when the panel is destroyed, which undoes InitEditorMode
            // from Awake.
            DeInitEditorMode();
        }
    }
}
