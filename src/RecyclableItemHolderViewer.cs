/*
 * Renders one row of a collapsible, indented list from ICollapsable data and turns row clicks and
 * collapse-toggle changes into the callbacks of a RecyclableItemHolderEvents object. Draw keeps
 * the data in myData, which the event handlers read later, so a row reports the item it was last
 * drawn with. The abstract template adds GetContentHolder for code that needs the row's content
 * RectTransform.
 */
using System;
using SELVEVIK;
using UnityEngine;
using UnityEngine.UI;

public class RecyclableItemHolderEvents
{
    public Action<ICollapsable> OnClick;
    public Action<ICollapsable> OnCollapse;
    public Action<ICollapsable> OnOpen;
} 

public abstract class RecyclableItemHolderViewerTemplate : Viewer<ICollapsable, RecyclableItemHolderEvents>, IHaveContentHolder
{
    public abstract RectTransform GetContentHolder();
}

public class RecyclableItemHolderViewer : RecyclableItemHolderViewerTemplate
{
    [SerializeField]private FrontlineButton backgroundButton;
    [SerializeField]private FrontlineButton collapseToggle;
    [SerializeField]private RectTransform contentHolder;
    [SerializeField] LayoutElement indentLevelLayout;
    [SerializeField] float indentLevelWidth;

    ICollapsable myData;

    public override RectTransform GetContentHolder() => contentHolder;
    public override void Draw(ICollapsable data)
    {
        myData = data;
        // Rows without indentation hide the toggle and set the minimum width to zero, leaving
        // preferredWidth as it was.
        if (data.UseIndentation==false)
        {
            collapseToggle.SetIsOnWithoutNotify(myData.IsCollapsed);
            collapseToggle.gameObject.SetActive(false);
            indentLevelLayout.minWidth = 0;
            
            return;
        }

        collapseToggle.SetIsOnWithoutNotify(myData.IsCollapsed);
        collapseToggle.gameObject.SetActive(myData.CanCollapsed);
        collapseToggle.iconRef.transform.localEulerAngles = data.IsCollapsed ? 90f * Vector3.forward : Vector3.zero;
        // Example: Indent 2 and indentLevelWidth 20 give a minimum and preferred width of 40. A
        // row that cannot collapse gets a minimum width of 60, one extra level, while its
        // preferred width stays at 40.
        indentLevelLayout.minWidth = indentLevelLayout.preferredWidth = myData.Indent * indentLevelWidth;
        if (!myData.CanCollapsed)
        {
            indentLevelLayout.minWidth += indentLevelWidth;
        }
    }

    protected override void InitEvents()
    {
        backgroundButton.clicked += () =>
        {
            events.OnClick?.Invoke(myData);
        };

        collapseToggle.onValueChanged += (value) =>
        {
            // The new toggle value is ignored. The current IsCollapsed flag decides the event, so
            // a collapsed item raises OnOpen and an open one raises OnCollapse.
            if(myData == null)
                return;
            if (myData.IsCollapsed)
            {
                events.OnOpen?.Invoke(myData);
            }
            else
            {
                events.OnCollapse?.Invoke(myData);   
            }
        };
    }
}
