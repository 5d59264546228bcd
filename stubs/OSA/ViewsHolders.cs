// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA): the views holders. A views
// holder owns one item's view: Init makes its root from the item prefab under the content panel and
// collects the views from it.
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    public abstract class AbstractViewsHolder
    {
        /// <summary>The item's view.</summary>
        public RectTransform root;

        /// <summary>The index of the item the view shows now.</summary>
        public int ItemIndex { get; set; }

        /// <summary>Makes the root from the prefab (a copy, with instantiateIfPrefab, else the object
        /// itself) under the parent, active, and collects the views.</summary>
        public virtual void Init(RectTransform rootPrefab, RectTransform parent, int itemIndex, bool instantiateIfPrefab = true, bool callCollectViews = true)
        {
            root = instantiateIfPrefab ? Object.Instantiate(rootPrefab.gameObject, parent, false).GetComponent<RectTransform>() : rootPrefab;
            if (!instantiateIfPrefab)
            {
                root.SetParent(parent, false);
            }
            root.gameObject.SetActive(true);
            ItemIndex = itemIndex;
            if (callCollectViews)
            {
                CollectViews();
            }
        }

        /// <summary>Finds the views under the root (the derived holders read their components here).</summary>
        public virtual void CollectViews()
        {
        }
    }

    public abstract class BaseItemViewsHolder : AbstractViewsHolder
    {
    }
}

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    using Com.TheFallenGames.OSA.Core;

    /// <summary>A grid cell's holder: its views are the part of the root that GetViews names.</summary>
    public abstract class CellViewsHolder : BaseItemViewsHolder
    {
        public RectTransform views;

        public override void CollectViews()
        {
            base.CollectViews();
            views = GetViews();
        }

        protected virtual RectTransform GetViews() => root;
    }
}
