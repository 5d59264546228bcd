/*
 * An OSA views holder that finds a RecyclableItemHolderViewerTemplate on its root and puts one
 * Viewer inside that template's content holder. It reuses a Viewer already placed there, or
 * instantiates one from the prefab, then stretches it to fill the holder.
 */
using System;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using UnityEngine;
using UnityEngine.UI;


public class RecycleViewerHolder<TData, TEvents> : BaseItemViewsHolder where TData : ICollapsable where TEvents : new()
{
    public RecyclableItemHolderViewerTemplate viewerHolder;
    public Viewer<TData, TEvents> viewer;

    public void Init(RectTransform prefab, RectTransform content, int itemIndex, Viewer<TData, TEvents> viewerPrefab)
    {
        base.Init(prefab, content, itemIndex);

        viewerHolder = root.GetComponent<RecyclableItemHolderViewerTemplate>();
        var contentHolder = viewerHolder.GetContentHolder();

        // With more than one child the method stops here, leaving viewer unset.
        if (contentHolder.childCount > 1)
        {
            Debug.LogError("RecycleViewerHolder should have at most one child!");
            return;
        }

        if (contentHolder.childCount == 1)
        {
            viewer = contentHolder.GetChild(0).GetComponent<Viewer<TData, TEvents>>();
        }

        if (viewer == null)
            viewer = UnityEngine.Object.Instantiate(viewerPrefab, contentHolder);

        var viewerRTransform = viewer.GetComponent<RectTransform>();
        // Anchors from 0 to 1 with zero offsets make the viewer match the content holder's
        // rectangle.
        viewerRTransform.anchorMin = Vector2.zero;
        viewerRTransform.anchorMax = Vector2.one;
        viewerRTransform.offsetMin = Vector2.zero;
        viewerRTransform.offsetMax = Vector2.zero;
    }

    public override void CollectViews()
    {
    }
}
