/*
 * Owns the editor's object target item list for the active digital twin. Start clears the shared
 * state and requests items by id. Local and network replies each fill their own id-keyed
 * dictionary, and the two are then merged, keeping the newer copy when ids match. The merged list
 * becomes the shared list and is sent back out as local data. Create and delete requests edit the
 * shared list and active item and forward save or delete requests. A save-changes event starts a
 * coroutine that checks each item for target parts and a preview image. If an item lacks either,
 * the coroutine waits for an error popup to be dismissed, then invokes either the save event or
 * the save-failed event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.Modules.Popups;
using UnityEngine;

namespace SELVEVIK.Modules.ObjectTargetEditor.Scripts.Controllers
{
    public class ObjectTargetItemController : MonoBehaviour
    {
        //scriptable data
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
        [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;
        [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
        [SerializeField] private ScriptableVariable<bool> isEditorMode;

        //scriptable events
        [Header("Scriptable Events")]
        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker activeObjectTargetItemPropertyChangeInvoker;
        [SerializeField] private ScriptableEventInvoker digitalTwinSaveFailedEvent;
        
        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestDeleteObjectTargetItemEvent;
        [SerializeField] private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestCreateObjectTargetItemEvent;
        [SerializeField] private ScriptableEventListener activeObjectTargetItemPropertyChangeListener;
        [SerializeField] private ScriptableEventListener onObjectTargetEditorSaveChangesEvent;
        
        //scriptable events for data flow (to download data)
        [Header("Scriptable Events For Data flow")]
        
        [Header("Scriptable Events Invokers")]
        [SerializeField] private ScriptableEventInvoker<string> requestObjectTargetItemsByIDEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItem> requestDataByObjectTargetItemEvent;   
        [SerializeField] private ScriptableEventInvoker<List<ObjectTargetItem>> sendLocalDataEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItem> requestLocalSaveItemEvent;
        [SerializeField] private ScriptableEventInvoker<List<ObjectTargetItem>> saveObjectTargetItemsEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItem> requestDeleteByIdEvent;
        [SerializeField] private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestDefaultTrackerObjectTargetItemEvent;
        
        [Header("Scriptable Events Listeners")]
        [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> receiveLocalDataEvent;
        [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> receiveNetworkDataEvent;
        [SerializeField] private ScriptableEventListener exitDigitalTwinEvent; 

        //services
        [Header("Services")]
        [SerializeField] private PopupsService popupsService;
        
        //scene variables
        private Dictionary<string, ObjectTargetItem> downStreamLocalDataItemsDictionary;
        /// <summary>
        /// Each dictionary holds only the latest reply from its own source, so a new local reply
        /// never discards network items and vice versa.
        /// </summary>
        private Dictionary<string, ObjectTargetItem> downStreamNetworkDataItemsDictionary;
        
        /// <summary>
        /// Set by ValidateTargetShape when any item fails and cleared by either popup callback; the
        /// upload coroutine polls it through WaitUntil.
        /// </summary>
        private bool isWaitingForPopup;
        /// <summary>
        /// Reset to true at the start of each upload and only ever ANDed down by validation steps.
        /// </summary>
        private bool isDataValid;


        #region Init

        private void Awake()
        {
            InitEvents();
        }

        private void Start()
        {
            InitData();
        }

        private void InitEvents()
        {
           requestDeleteObjectTargetItemEvent.Connect(this, OnDeleteObjectTargetItem);
           activeObjectTargetItemPropertyChangeListener.Connect(this, SaveActiveObjectTargetItemLocalData);

           receiveLocalDataEvent.Connect(this, OnNewDownStreamLocalData);
           receiveNetworkDataEvent.Connect(this, OnNewDownStreamNetworkData);

           requestCreateObjectTargetItemEvent.Connect(this,OnCreateObjectTargetItem);   
           
           // StopAllCoroutines cancels an upload that may still be waiting on a popup, so only one
           // validation runs at a time; it stops every coroutine on this component.
           onObjectTargetEditorSaveChangesEvent.Connect(this, () =>
           {
               StopAllCoroutines();
               StartCoroutine(UploadObjectTargetItemsToServer());
               
           });
           
              // Leaving the digital twin clears stored local data by sending an empty list as
              // local data.
              exitDigitalTwinEvent.Connect(this, CloseEditor);
        }

        private void InitData()
        {
            // Assumes the shared list is non-null at start; Clear mutates it in place rather than
            // assigning a new list.
            objectTargetItemList.Value.Clear();
            activeObjectTargetItem.Value = null;
            downStreamLocalDataItemsDictionary = new Dictionary<string, ObjectTargetItem>();
            downStreamNetworkDataItemsDictionary = new Dictionary<string, ObjectTargetItem>();
            // A null twin id is sent as an empty string. The request goes last so both
            // dictionaries already exist if a reply arrives during this call.
            requestObjectTargetItemsByIDEvent.Invoke(activeDigitalTwinId.Value ?? "");
        }

        /// <summary>
        /// Clearing the shared variables also empties the list and active item seen by any other
        /// component reading them.
        /// </summary>
        private void DeInitData()
        {
            objectTargetItemList.Value.Clear();
            activeObjectTargetItem.Value = null;
            downStreamLocalDataItemsDictionary.Clear();
            downStreamNetworkDataItemsDictionary.Clear();
        }
        
        private void CloseEditor()
        {
            DeleteLocalData();
        }

        private void DeleteLocalData()
        {
            sendLocalDataEvent.Invoke(new List<ObjectTargetItem>());
        }
        
        #endregion
        
        /// <summary>
        /// With a null DataToChange, a new item is built from NewTitleName and NewDefaultTracker;
        /// otherwise the supplied item is added as is.
        /// </summary>
        private void OnCreateObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            var dataToChange = newObjectTargetItemPropertyChangeData.DataToChange;

            if (dataToChange == null)
            {
                Debug.Log($"create new object target item name: {newObjectTargetItemPropertyChangeData.NewTitleName}" +
                          $" isDefaultTracker: {newObjectTargetItemPropertyChangeData.NewDefaultTracker}");
                dataToChange = new ObjectTargetItem();
                Debug.Log("new item id: " + dataToChange.ObjectTargetItemId);
                dataToChange.ObjectTargetName = newObjectTargetItemPropertyChangeData.NewTitleName;
                dataToChange.DefaultTracker = newObjectTargetItemPropertyChangeData.NewDefaultTracker;
            }

            if (objectTargetItemList.Value ==null )
            {
                objectTargetItemList.Value = new List<ObjectTargetItem>();
            }
            
            objectTargetItemList.Value.Add(dataToChange);
            // Add changes the list in place, so Notify is called explicitly to signal the change.
            objectTargetItemList.Notify();
            activeObjectTargetItem.Value = dataToChange;
            
            // The local save stamps ModifiedDate on the new active item before the default-tracker
            // request goes out with the item's current flag.
            SaveActiveObjectTargetItemLocalData();
            requestDefaultTrackerObjectTargetItemEvent.Invoke(
                new ObjectTargetItemPropertyChangeData
                {
                    DataToChange = dataToChange,
                    NewDefaultTracker = dataToChange.DefaultTracker
                });
        }

        /// <summary>
        /// DataToChange must be non-null because its name is read for the toast.
        /// </summary>
        private void OnDeleteObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            var dataToChange = newObjectTargetItemPropertyChangeData.DataToChange;
            objectTargetItemList.Value.Remove(dataToChange);

            MaterialUI.ToastManager.ShowInstantly(dataToChange.ObjectTargetName + " deleted", 2f, null);
            
            // The first remaining item becomes active and inherits the default flag. For example,
            // deleting default item A from [A, B, C] leaves [B, C] with B active and
            // DefaultTracker true.
            if(objectTargetItemList.Value.Count > 0)
            {
               var newActive = objectTargetItemList.Value[0];
                 if(dataToChange.DefaultTracker)
                 {
                     newActive.DefaultTracker = true;
                 }
                 activeObjectTargetItem.Value = objectTargetItemList.Value[0];
            }
            else
            {
                activeObjectTargetItem.Value = null;
            }
            
            requestDeleteByIdEvent.Invoke(dataToChange);
            objectTargetItemList.Notify();
        }
        
        #region Data Flow

        private void OnNewDownStreamNetworkData(List<ObjectTargetItem> newObjectTargetItemList)
        {
            OnNewDataReceived(newObjectTargetItemList, true);
        }
        
        private void OnNewDownStreamLocalData(List<ObjectTargetItem> newObjectTargetItemList)
        {
            OnNewDataReceived(newObjectTargetItemList, false);
        }
        
        /// <summary>
        /// The source's dictionary is cleared before validation, so a null or empty reply drops
        /// that source's earlier items while the merge still runs. For example, an empty network
        /// reply after three local items yields those three local items.
        /// </summary>
        private void OnNewDataReceived(List<ObjectTargetItem> newObjectTargetItemList, bool isNetworkData)
        {
            var workingDictionary = isNetworkData ? downStreamNetworkDataItemsDictionary : downStreamLocalDataItemsDictionary;
            workingDictionary.Clear();
            
            if (!ValidateNewObjectTargetItemList(newObjectTargetItemList))
            {
                ResolveLocalAndNetworkData();
                return;
            }

            // This only warns; processing continues with the received items.
            if (objectTargetItemList.Value == null || objectTargetItemList.Value.Count == 0)
            {
                var source = isNetworkData ? "network" : "local";
                Debug.LogWarning($"scriptable variable objectTargetItemList is null or empty! Source: {source} at OnNewDataReceived");
            }

            foreach (var item in newObjectTargetItemList)
            {
                // A repeated ObjectTargetItemId within one reply makes Dictionary.Add throw.
                workingDictionary.Add(item.ObjectTargetItemId, item);
            }
            ResolveLocalAndNetworkData();
        }
            

        private bool ValidateNewObjectTargetItemList(List<ObjectTargetItem> list)
        {
            if (list == null || list.Count == 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// When both dictionaries are empty, the shared list is replaced with a new empty list and
        /// nothing is sent. Otherwise the merged list becomes the shared list and is also sent as
        /// local data, which is how network items reach local storage.
        /// </summary>
        private void ResolveLocalAndNetworkData()
        {
            Debug.Log("Resolving data...");

            if(CheckIfDictionariesAreEmpty())
            {
                return;
            }
            
            var resolvedData = ResolveDataConflicts();

            objectTargetItemList.Value = resolvedData;
            sendLocalDataEvent.Invoke(resolvedData);
        }
        
        private bool CheckIfDictionariesAreEmpty()
        {
            if (downStreamLocalDataItemsDictionary.Count == 0 && downStreamNetworkDataItemsDictionary.Count == 0)
            {
                objectTargetItemList.Value = new List<ObjectTargetItem>();
                Debug.Log("Both local and network data are empty!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Network items come first in dictionary order, each replaced by GetNewerByModifiedDate
        /// when a local copy shares its id; local-only items follow. For example, network {a, b}
        /// and local {b, c} give [a, newer of b, c].
        /// </summary>
        private List<ObjectTargetItem> ResolveDataConflicts()
        {
            List<ObjectTargetItem> resolvedData = new List<ObjectTargetItem>();
            
           foreach (var item in downStreamNetworkDataItemsDictionary)
            {
                if (downStreamLocalDataItemsDictionary.TryGetValue(item.Key, out var localItem))
                {
                    resolvedData.Add(ObjectTargetItem.GetNewerByModifiedDate(localItem, item.Value));
                }
                else
                {
                    resolvedData.Add(item.Value);
                }
            }
            
            foreach (var localItem in downStreamLocalDataItemsDictionary)
            {
                if (!downStreamNetworkDataItemsDictionary.ContainsKey(localItem.Key))
                {
                    resolvedData.Add(localItem.Value);
                }
            }
            
            return resolvedData;
        }
        
        private IEnumerator UploadObjectTargetItemsToServer()
        {
            Debug.Log("Uploading object target items to server...(from ObjectTargetItemController)");

            //validate data 
            isDataValid = true;
            // Yielding an IEnumerator runs it as a nested coroutine, so this line resumes only
            // after validation, including any popup, has finished.
            yield return ValidateDataForSave();
            
            //if data is valid, save it
            if (isDataValid)
            {
                saveObjectTargetItemsEvent.Invoke(objectTargetItemList.Value);
            }
            else
            {
                digitalTwinSaveFailedEvent.Invoke();
            }
        }
        
        #endregion
        
        #region Data Validation
        
        private IEnumerator ValidateDataForSave()
        {
            //validate data
            yield return ValidateTargetShape();
            
            
        }
        
        /// <summary>
        /// An item fails when it has no TargetPartsId entries or no TargetPreviewImage, and its
        /// name is collected for the popup.
        /// </summary>
        private IEnumerator ValidateTargetShape()
        {
            List<string> failedItems = new List<string>();
            foreach (var objectTargetItem in objectTargetItemList.Value)
            {
                if (objectTargetItem.TargetPartsId.Count == 0 || objectTargetItem.TargetPreviewImage == null)
                {
                    failedItems.Add(objectTargetItem.ObjectTargetName);
                }
            }

            isWaitingForPopup = failedItems.Count > 0;
            
            // ANDing keeps any failure already recorded by an earlier validation step.
            isDataValid = failedItems.Count <= 0 && isDataValid;
            if (isWaitingForPopup)
            {
                ShowMissingTargetShapePopup(failedItems);
            }

            // With no failures, the flag is already false and this completes at once; otherwise it
            // waits for a popup callback.
            yield return new WaitUntil(() => !isWaitingForPopup);
        }

        private void ShowMissingTargetShapePopup(List<string> failedItems)
        {
            // With failures ["A", "B"], the message ends in "A , B , ", and removing the last
            // three characters leaves "A , B".
            string message = failedItems.Aggregate("The following items are missing a target shape:\n", (current, item) => current + (item + " , "));
            //remove the last comma                                                   
            message = message.Remove(message.Length - 3);
            // Both callbacks clear the flag, so either popup action lets the waiting coroutine
            // continue.
            popupsService.ShowMessage("Error", message, false, () => { isWaitingForPopup = false; }, () => { isWaitingForPopup = false; });

            
        }

        #endregion

        #region Local Data

        /// <summary>
        /// Stamps only the active item's ModifiedDate, then sends the whole list as local data.
        /// </summary>
        private void SaveAllActiveObjectTargetItemLocalData()
        {
            if (activeObjectTargetItem.Value == null)
            {
                Debug.LogError("Active Object Target Item is null!");
                return;
            }

            activeObjectTargetItem.Value.ModifiedDate = DateTime.UtcNow;
            
            sendLocalDataEvent.Invoke(objectTargetItemList.Value);
        }
        
        /// <summary>
        /// Connected to the active-item property-change listener. Stamping the current UTC time
        /// makes the merge prefer this local copy over an older network copy with the same id.
        /// </summary>
        private void SaveActiveObjectTargetItemLocalData()
        {
            if (activeObjectTargetItem.Value.IsNull())
            {
                Debug.LogError("Active Object Target Item is null!");
                return;
            }

            activeObjectTargetItem.Value.ModifiedDate = DateTime.UtcNow;
            
            requestLocalSaveItemEvent.Invoke(activeObjectTargetItem.Value);
        }
        
        /// <summary>
        /// An item whose id is already in the list replaces that entry in place, a new id is
        /// appended, and the whole list is then sent as local data.
        /// </summary>
        private void SaveObjectTargetItemLocalData(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            if (newObjectTargetItemPropertyChangeData.DataToChange == null)
            {
                Debug.LogError("Object Target Item is null!");
                return;
            }

            //if it exists, override it
            var index = objectTargetItemList.Value.FindIndex(item => item.ObjectTargetItemId == newObjectTargetItemPropertyChangeData.DataToChange.ObjectTargetItemId);

            if (index != -1)
            {
                objectTargetItemList.Value[index] = newObjectTargetItemPropertyChangeData.DataToChange;
            }
            else //if it doesn't exist, add it
            {
                objectTargetItemList.Value.Add(newObjectTargetItemPropertyChangeData.DataToChange);
            }
            
            
            sendLocalDataEvent.Invoke(objectTargetItemList.Value);
          
        }
        
        #endregion

        /// <summary>
        /// Clears the shared list, the active item and both reply dictionaries when this component
        /// is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            DeInitData();
        }
    }
}
