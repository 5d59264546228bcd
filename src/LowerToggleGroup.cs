/*
 * Keeps one page open at a time: toggling a page closes the Panel of every other entry in pages,
 * then opens the chosen one's Panel and switches its Toggle on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;
using PageView = PageName;

public class LowerToggleGroup : MonoBehaviour
{
    public List<PageViewData> pages;

    public void Toggle(string view)
    {
        // The TryParse result is ignored, so an unparsed name leaves pageView at the enum's
        // default value.
        Enum.TryParse(view, out PageView pageView);
        Toggle(pageView);
    }

    public void Toggle(PageView view)
    {
        GetOthers(view).ForEach(pageView =>
        {
            SetView(pageView, false);
        });

        // Get returns null when no entry matches, so the page must be listed in pages.
        SetView(Get(view), true);
    }

    public void SetView(PageViewData view, bool isOpening)
    {
        // OpenPanel and ClosePanel are called only when the panel's current state differs, and the
        // Toggle is only ever forced on, never off.
        if (!isOpening && view.Panel.IsPanelOpen)
            view.Panel.ClosePanel();
        if (isOpening && !view.Panel.IsPanelOpen)
            view.Panel.OpenPanel();

        if (isOpening)
            view.Toggle.isOn = true;
    }

    public List<PageViewData> GetOthers(PageView page)
    {
        //this makes the list of all Pages except for Current.
        List<PageViewData> others = new List<PageViewData>();
        pages.ForEach(pageViewData =>
        {
            if (pageViewData.PageView != page)
                others.Add(pageViewData);
        });

        return others;
    }

    public PageViewData Get(PageView page)
    {
        return pages.FirstOrDefault(pageViewData => pageViewData.PageView == page);
    }
}

[System.Serializable]
public class PageViewData
{
    public PageView PageView;
    public Panel Panel;
    public Toggle Toggle;
}
