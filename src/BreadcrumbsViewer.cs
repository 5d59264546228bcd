/*
 * Rebuilds a row of breadcrumb items from an ordered path on each Draw and reports a click as the
 * identifiers from the root down to the clicked item. Draw destroys the old children, creates one
 * prefab item per path entry, and only then wires click handlers, so each handler is bound to
 * items of the current draw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class BreadcrumbsData
{
    public List<(string identifier, string text)> path;
}

public class BreadcrumbsEvents
{
    public Action<string[]> OnPathSelected;
}

[ExecuteAlways]
public class BreadcrumbsViewer : Viewer<BreadcrumbsData, BreadcrumbsEvents>
{
    [SerializeField] BreadcrumbsItem breadcrumbsItemPrefab;
    private BreadcrumbsData myData;
    private List<BreadcrumbsItem> items = new List<BreadcrumbsItem>();
    public override void Draw(BreadcrumbsData data)
    {
        myData = data;
        foreach (Transform child in transform)
            Destroy(child.gameObject);
        items.Clear();

        if (data.path == null || data.path.Count == 0)
            return;

        foreach (var item in data.path)
        {
            var identifier = item.identifier;
            var text = item.text;
            var item_object = Instantiate(breadcrumbsItemPrefab, transform);
            item_object.Text = text;
            item_object.Identifier = identifier;
            items.Add(item_object);
        }

        // With a single item it stays clickable; with two or more, the last one, the current
        // location, is disabled.
        if(items.Count > 1)
            items.Last().interactable = false;
        InitEvents();
    }

    protected override void InitEvents()
    {
        foreach (var item in items)
        {
            item.OnClicked += () => events?.OnPathSelected?.Invoke(OnItemSelected(item));
        }
    }

    private string[] OnItemSelected(BreadcrumbsItem item)
    {
        // For items A, B and C with B clicked, the index is 1, so the result is [A, B].
        var index = items.IndexOf(item);
        string[] identifiers = new string[index + 1];
        for (int i = 0; i <= index; i++)
        {
            identifiers[i] = items[i].Identifier;
        }
        return identifiers;
    }
}
