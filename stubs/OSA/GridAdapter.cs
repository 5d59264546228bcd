// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA): the grid adapter. Each item is
// one cell, made from the grid's cell prefab under the content panel; the derived grid binds it in
// UpdateCellViewsHolder.
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    public abstract class GridAdapter<TParams, TCellVH> : OSA<TParams, TCellVH>
        where TParams : GridParams
        where TCellVH : CellViewsHolder, new()
    {
        protected override TCellVH CreateViewsHolder(int itemIndex)
        {
            TCellVH cell = new TCellVH();
            cell.Init(_Params.Grid.CellPrefab, _Params.Content, itemIndex);
            return cell;
        }

        protected override void UpdateViewsHolder(TCellVH newOrRecycled) => UpdateCellViewsHolder(newOrRecycled);

        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);
    }
}
