// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA): the adapter. Nothing is
// virtualized: every item has a views holder, made by the derived adapter's CreateViewsHolder and
// bound by its UpdateViewsHolder, in item order under the content panel. A reset rebinds the holders
// it keeps, an insert or removal shifts the holders' indices; holders no longer needed are disabled
// and recycled. Scrolling has nothing to move: every item is visible.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.TheFallenGames.OSA.Core
{
    public enum ItemCountChangeMode
    {
        RESET,
        INSERT,
        REMOVE,
    }

    /// <summary>What a data helper sees of an adapter.</summary>
    public interface IOSA
    {
        bool IsInitialized { get; }

        int GetItemsCount();

        void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);

        void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);

        void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
    }

    public abstract class OSA<TParams, TItemViewsHolder> : MonoBehaviour, IOSA
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder
    {
        [SerializeField] protected TParams _Params = Activator.CreateInstance<TParams>();

        /// <summary>The holders of the items, in item order.</summary>
        protected List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();

        private readonly List<TItemViewsHolder> m_RecycleBin = new List<TItemViewsHolder>();
        private int m_ItemsCount;

        public TParams Parameters => _Params;

        public bool IsInitialized { get; private set; }

        public int VisibleItemsCount => _VisibleItems.Count;

        #region Lifecycle

        protected virtual void Awake()
        {
        }

        protected virtual void Start() => Init();

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Initializes the parameters, then OnInitialized (once).</summary>
        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            _Params.InitIfNeeded(this);
            IsInitialized = true;
            OnInitialized();
        }

        protected virtual void OnInitialized()
        {
        }

        #endregion

        #region Items

        public virtual int GetItemsCount() => m_ItemsCount;

        public void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false) =>
            ChangeItemsCount(ItemCountChangeMode.RESET, itemsCount, -1, contentPanEndEdgeStationary, keepVelocity);

        public void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false) =>
            ChangeItemsCount(ItemCountChangeMode.INSERT, itemsCount, index, contentPanEndEdgeStationary, keepVelocity);

        public void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false) =>
            ChangeItemsCount(ItemCountChangeMode.REMOVE, itemsCount, index, contentPanEndEdgeStationary, keepVelocity);

        /// <summary>Rebinds every item to the data as it is now.</summary>
        public virtual void Refresh(bool contentPanEndEdgeStationary = false, bool keepVelocity = false) =>
            ChangeItemsCount(ItemCountChangeMode.RESET, GetItemsCount(), -1, contentPanEndEdgeStationary, keepVelocity);

        /// <summary>Sets the count (RESET) or inserts or removes itemsCount items at indexIfInsertingOrRemoving,
        /// and brings the holders in line. Before Init only the count changes.</summary>
        public virtual void ChangeItemsCount(ItemCountChangeMode changeMode, int itemsCount, int indexIfInsertingOrRemoving = -1, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            switch (changeMode)
            {
                case ItemCountChangeMode.RESET:
                    m_ItemsCount = itemsCount;
                    if (IsInitialized)
                    {
                        Reset(itemsCount);
                    }
                    break;
                case ItemCountChangeMode.INSERT:
                    m_ItemsCount += itemsCount;
                    if (IsInitialized)
                    {
                        Insert(indexIfInsertingOrRemoving, itemsCount);
                    }
                    break;
                case ItemCountChangeMode.REMOVE:
                    m_ItemsCount -= itemsCount;
                    if (IsInitialized)
                    {
                        Remove(indexIfInsertingOrRemoving, itemsCount);
                    }
                    break;
            }
            OnItemsChanged();
        }

        /// <summary>Disables and recycles every holder.</summary>
        protected void ClearVisibleItems()
        {
            foreach (TItemViewsHolder holder in _VisibleItems.ToArray())
            {
                Recycle(holder);
            }
        }

        public TItemViewsHolder GetItemViewsHolderIfVisible(int withItemIndex) => _VisibleItems.FirstOrDefault(h => h.ItemIndex == withItemIndex);

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        protected virtual void OnBeforeRecycleOrDisableViewsHolder(TItemViewsHolder inRecycleBinOrVisible, int newItemIndex)
        {
        }

        protected virtual void OnItemIndexChangedDueInsertOrRemove(TItemViewsHolder shiftedViewsHolder, int oldIndex, bool wasInsert, int removeOrInsertIndex)
        {
        }

        private void Reset(int count)
        {
            foreach (TItemViewsHolder holder in _VisibleItems.Where(h => h.ItemIndex >= count).ToArray())
            {
                Recycle(holder);
            }
            List<TItemViewsHolder> kept = _VisibleItems.OrderBy(h => h.ItemIndex).ToList();
            _VisibleItems.Clear();
            for (int i = 0; i < count; i++)
            {
                TItemViewsHolder holder = i < kept.Count ? kept[i] : null;
                if (holder != null)
                {
                    OnBeforeRecycleOrDisableViewsHolder(holder, i);
                    holder.ItemIndex = i;
                    _VisibleItems.Add(holder);
                    Bind(holder);
                }
                else
                {
                    Add(i);
                }
            }
        }

        private void Insert(int index, int count)
        {
            foreach (TItemViewsHolder holder in _VisibleItems.Where(h => h.ItemIndex >= index).ToArray())
            {
                int oldIndex = holder.ItemIndex;
                holder.ItemIndex += count;
                OnItemIndexChangedDueInsertOrRemove(holder, oldIndex, true, index);
            }
            for (int i = index; i < index + count; i++)
            {
                Add(i);
            }
        }

        private void Remove(int index, int count)
        {
            foreach (TItemViewsHolder holder in _VisibleItems.Where(h => h.ItemIndex >= index && h.ItemIndex < index + count).ToArray())
            {
                Recycle(holder);
            }
            foreach (TItemViewsHolder holder in _VisibleItems.Where(h => h.ItemIndex >= index + count).ToArray())
            {
                int oldIndex = holder.ItemIndex;
                holder.ItemIndex -= count;
                OnItemIndexChangedDueInsertOrRemove(holder, oldIndex, false, index);
            }
        }

        /// <summary>A holder for a new item: a recycled one, else a new one.</summary>
        private void Add(int itemIndex)
        {
            TItemViewsHolder holder = m_RecycleBin.LastOrDefault();
            if (holder != null)
            {
                m_RecycleBin.Remove(holder);
                OnBeforeRecycleOrDisableViewsHolder(holder, itemIndex);
                holder.ItemIndex = itemIndex;
                holder.root.gameObject.SetActive(true);
            }
            else
            {
                holder = CreateViewsHolder(itemIndex);
                holder.ItemIndex = itemIndex;
            }
            _VisibleItems.Add(holder);
            Bind(holder);
        }

        private void Bind(TItemViewsHolder holder)
        {
            _VisibleItems.Sort((a, b) => a.ItemIndex.CompareTo(b.ItemIndex));
            UpdateViewsHolder(holder);
        }

        private void Recycle(TItemViewsHolder holder)
        {
            OnBeforeRecycleOrDisableViewsHolder(holder, -1);
            _VisibleItems.Remove(holder);
            if (holder.root != null)
            {
                holder.root.gameObject.SetActive(false);
            }
            m_RecycleBin.Add(holder);
        }

        /// <summary>Puts the holders' roots in item order under the content panel.</summary>
        private void OnItemsChanged()
        {
            foreach (TItemViewsHolder holder in _VisibleItems)
            {
                if (holder.root != null)
                {
                    holder.root.SetSiblingIndex(holder.ItemIndex);
                }
            }
        }

        #endregion

        #region Scrolling

        /// <summary>Every item is visible: there is nothing to scroll to.</summary>
        public void ScrollTo(int itemIndex, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f)
        {
        }

        public void SmoothScrollTo(int itemIndex, float duration, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f)
        {
        }

        public void ScrollByAbstractDelta(float abstractDelta)
        {
        }

        private double m_NormalizedScrollPosition = 1d;

        /// <summary>The scroll position, 1 at the content's start and 0 at its end: only kept, as nothing moves.</summary>
        public double GetVirtualAbstractNormalizedScrollPosition() => m_NormalizedScrollPosition;

        public void SetVirtualAbstractNormalizedScrollPosition(double pos, bool jumpToValue, out bool contentPosChanged, bool keepVelocity = false)
        {
            double clamped = Math.Max(0d, Math.Min(1d, pos));
            contentPosChanged = clamped != m_NormalizedScrollPosition;
            m_NormalizedScrollPosition = clamped;
        }

        /// <summary>A drag on the list: every item is visible, so it has nothing to scroll.</summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        /// <summary>Sizes would be measured again on the next frame; nothing is laid out here.</summary>
        public void ScheduleComputeVisibilityTwinPass(bool preferContentEndEdgeStationaryIfSizeChanged = false)
        {
        }

        #endregion
    }
}
