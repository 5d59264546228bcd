// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA): the adapters' parameters, set
// in the scene (content panel, scrollbar, item or cell prefab).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.TheFallenGames.OSA.Core
{
    [Serializable]
    public class BaseParams
    {
        /// <summary>The panel the items' views are made under.</summary>
        public RectTransform Content;
        public RectTransform Viewport;
        public Scrollbar Scrollbar;

        /// <summary>Called by the adapter's Init.</summary>
        public virtual void InitIfNeeded(IOSA iAdapter)
        {
        }
    }
}

namespace Com.TheFallenGames.OSA.CustomParams
{
    using Com.TheFallenGames.OSA.Core;

    [Serializable]
    public class BaseParamsWithPrefab : BaseParams
    {
        /// <summary>The prefab each item's view is made from.</summary>
        public RectTransform ItemPrefab;
    }
}

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    using Com.TheFallenGames.OSA.Core;

    [Serializable]
    public class GridConfig
    {
        /// <summary>The prefab each cell's view is made from.</summary>
        public RectTransform CellPrefab;
    }

    [Serializable]
    public class GridParams : BaseParams
    {
        public GridConfig Grid = new GridConfig();
    }
}
