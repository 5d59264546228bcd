using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    // Simple model class that holds the data for one item
    /// <summary>
    /// Simple class to put some data into.
    /// The list can only display items of one type of model (can have multiple visual representation, though - see CreateViewsHolder)
    /// </summary>
    public class MyListItemModel
    {
        public RoomChatMessageData MessageData;
    }

    // Class that holds a reference to the views of one item (done by the Adapter)
    /// <summary>
    /// <para>NOTE: It holds a reference to one of the visible items' root, and not to its prefab (the GameObject used to instantiate copies).</para>
    /// </summary>
    public class MyListItemViewsHolder : BaseItemViewsHolder
    {       
        public ContentSizeFitter ContentSizeFitter;

        // Retrieving the views from the item's root GameObject
        public override void CollectViews()
        {	
            // Always call the base version first
            base.CollectViews();

            ContentSizeFitter = root.GetComponent<ContentSizeFitter>();        
        }
    }

    /// <summary>
    /// The one class that does most of the work. 
    /// You extend the BaseParamsWithPrefab because we'll create prefab instances 
    /// </summary>
    public class ChatMessageListViewer : OSA<BaseParamsWithPrefab, MyListItemViewsHolder>
    {
        #region data sample

        /// <summary>
        /// SetData replaces this reference with the list passed in. ClearAllMessages clears it in
        /// place, so a list handed in by a caller is emptied as well.
        /// </summary>
        public List<RoomChatMessageData> AllMessages;

        #endregion

        #region events

        public Action<ChatProjectItemData> OnProjectItemClicked;
        public Action<ChatProjectItemData> OnAddItemToFavorites;
        public Action<ChatProjectItemData> OnRemoveItemFromFavorites;

        #endregion

        #region event declaration

        [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;

        #endregion
        #region scriptable variables declaration

        [SerializeField] private ScriptableVariable<int> missedMessagesCount;

        #endregion

        // Helper that keeps track of the items' data and provides operations like inserting/removing/getting/setting items.
        // The goal is that you don't keep your own list, and instead rely on this, as it supports out-of-view manipulations 
        // (e.g. when items before the first visible one change, causing layout to build all items; we need to save those new sizes)
        public SimpleDataHelper<MyListItemModel> Data { get; private set; }

        #region OSA implementation

        protected override void Start()
        {
            // Data may already exist if OnDataRetrieved ran before Start.
            if (Data == null)
                Data = new SimpleDataHelper<MyListItemModel>(this);

            base.Start();
            // SetData returns at once until IsInitialized is true. OnInitialized calls it again,
            // so messages collected in AllMessages before then are still shown.
            SetData(AllMessages);
            endRemoteSupportCallEvent += ClearAllMessages;
        }

        protected override void OnDestroy()
        {
            endRemoteSupportCallEvent -= ClearAllMessages;
            base.OnDestroy();
        }

        /// <summary>
        /// Runs when the remote support call ends. It empties both the helper and AllMessages and
        /// resets missedMessagesCount to 0.
        /// </summary>
        private void ClearAllMessages()
        {
            Data.ResetItems(Array.Empty<MyListItemModel>());
            Data = new SimpleDataHelper<MyListItemModel>(this);
            AllMessages.Clear();
            
            /* Updating the Adapter only makes sense when the Adapter is initialized.
             * This also ensures that we won't try to update the UI before it's initialized, which raises errors. */
            if (IsInitialized)
                ClearVisibleItems(); 
            
            missedMessagesCount.Value = 0;        
        }

        protected override void OnEnable()
        {
            // Data will be null if OnEnble is called before Start. We have nothing to do regardless, as it will be called again in Start
            if (Data != null && Data.Count > 0)
            {
                /* Called when a gameObject is reactivated, but the list is in the same state as before deactivation.
                 * If we don't do this (OSA was not notified that something changed; no Refresh call), it'll try to restore the state of its visible items, 
                 * which is wrong because the views won't represent the same items, as our list might have changed entirely since it was deactivated.*/
                Refresh();
            }

            base.OnEnable();
        }

        public void AddMessage(RoomChatMessageData msg)
        {
            // Every message rebuilds the models for the whole list. Adding 100 messages one at a
            // time creates 1+2+…+100 = 5050 models.
            AllMessages.Add(msg);
            SetData(AllMessages);
        }

        #endregion

        // This is called after "Start()" when "Params" have been set. It can be used to perform initialization that doesn't require the list to be built
        protected override void OnInitialized()
        {
            base.OnInitialized();		
            SetData(AllMessages);
        }			

        /// <summary>
        /// Before initialization the call is dropped, including the list passed in. Only what is
        /// already in AllMessages is picked up by OnInitialized.
        /// </summary>
        public void SetData(List<RoomChatMessageData> listStreams)
        {
            if (!IsInitialized)
                return;

            AllMessages = listStreams;

            // We need a copy of the structures (so we can modify it ourselves), hence the "new"s
            var newModels = new MyListItemModel[AllMessages.Count];
            for (int i = 0; i < newModels.Length; i++)
            {
                var model = new MyListItemModel();
                model.MessageData = AllMessages[i];
                newModels[i] = model;
            }

            OnDataRetrieved(newModels);
        }

        #region OSA implementation

        // This is where you create your prefabs and return them. Called by the Adapter (do not call this directly from you scripts)
        protected override MyListItemViewsHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new MyListItemViewsHolder();

            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);

            return instance;
        }

        /// <summary>
        /// This is called anytime a previously invisible item become visible, or after it's created, 
        /// or when anything that requires a refresh happens 
        /// (for example calling <see cref="OSA{TParams, TItemViewsHolder}.Refresh"/> or <see cref="OSA{TParams, TItemViewsHolder}.ScrollTo(int, float, float)"/>)
        /// Here you bind all your data to the item's views
        /// </summary>
        protected override void UpdateViewsHolder(MyListItemViewsHolder newOrRecycled)
        {
            var messageItem = newOrRecycled.root.gameObject.GetComponent<RoomChatMessageListItem>();
            messageItem.SetData(Data[newOrRecycled.ItemIndex].MessageData);

            // Project-item callbacks are assigned only when the message carries ProjectItemData.
            // The lambdas read Data at the holder's ItemIndex when clicked, not when bound.
            if (Data[newOrRecycled.ItemIndex].MessageData.ProjectItemData != null)
            {
                var eventData = messageItem.GetProjectItemEvents();
                eventData.OnItemClicked = () => OnProjectItemClicked?.Invoke(Data[newOrRecycled.ItemIndex].MessageData.ProjectItemData);
                eventData.OnaAddToFavoriteClicked = (val) =>
                {
                    if (val)
                        OnAddItemToFavorites?.Invoke(Data[newOrRecycled.ItemIndex].MessageData.ProjectItemData);
                    else
                        OnRemoveItemFromFavorites?.Invoke(Data[newOrRecycled.ItemIndex].MessageData.ProjectItemData);

                };
            }

            // Asks OSA for its twin pass so sizes set by the item's own layout (the root's
            // ContentSizeFitter) are taken into account after binding.
            ScheduleComputeVisibilityTwinPass();
        }

        #endregion

        #region public methods

        /* Using SimpleDataHelper.<anyOperation> (InsertOneAtStart, RemoveFromStartOrEnd, Count etc...), you can manipulate the model
         * (your data source) and the OSA will take care of doing the according UI (item) manipulations.
         * Ofcourse you can always use your own list and manipulate the UI by explicitly calling:
         *  - "OSA.Refresh()",
         *	- "OSA.ResetItems(int)",  
         *	- "OSA.SmartInsert(...)" family,
         *	- "OSA.SmartRemove(...)" family
         */
        public void AddItemsAt(int index, IList<MyListItemModel> items)
        {
            // These edit Data directly and leave AllMessages unchanged. A later SetData or
            // AddMessage rebuilds from AllMessages and drops such edits.
            Data.InsertItems(index, items);
        }

        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count);
        }

        public void SetItems(IList<MyListItemModel> items)
        {
            Data.ResetItems(items);
        }

        #endregion

        #region data retrieving/manipulation

        // Here, we're requesting <count> items from your data source, asynchronously. 
        // When the (simulated) request is complete, the according method will be called
        void RetrieveDataAndUpdate(int count)
        {
            StartCoroutine(FetchMoreItemsFromDataSourceAndUpdate(count));
        }

        // This is our test data generator, simulating a request
        IEnumerator FetchMoreItemsFromDataSourceAndUpdate(int count)
        {
            // Simulating data retrieving delay
            yield return new WaitForSeconds(.5f);

            var newItems = new MyListItemModel[count];
            OnDataRetrieved(newItems);
        }

        // Called when we received the new items
        void OnDataRetrieved(MyListItemModel[] newItems)
        {
            // An empty array returns early, so an empty message list never resets Data or scrolls.
            // Emptying the list goes through ClearAllMessages instead.
            if (newItems.Length == 0)
                return;

            if (Data == null) 
                Data = new SimpleDataHelper<MyListItemModel>(this);

            if (!IsInitialized)
            {
                // This is the first time data was set. Initialize the adapter
                Init();
            }

            /* With this (implicit, SimpleDataHelper) approach, we should call the following method whenever the data changes, to update the count. 
             * Can be used for both ListView and GridView after being passed as IList<T> or even array/List, which implicitly converts to IList<T> */
            Data.ResetItems(newItems);

            // Brings the newest message into view. With 10 messages this scrolls to index 9.
            if (Data.Count > 0)
            {
                // Scroll to the last item
                ScrollTo(Data.Count - 1, 0, 0f);
            }
        }

        #endregion
    }
}
