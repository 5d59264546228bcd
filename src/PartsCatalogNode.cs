/*
 * A serializable tree node whose copy constructor deep-copies the whole subtree: CopyNode recurses
 * into each child, building new lists and nodes, and the constructor then takes the fields of that
 * copy.
 */
using System.Collections.Generic;

[System.Serializable]
public class PartsCatalogNode
{
    public string PartId;
    public bool IsCollapsed;
    public List<PartsCatalogNode> Children;

    public PartsCatalogNode()
    {
    }

    public PartsCatalogNode(PartsCatalogNode copyFrom)
    {
        var copy = CopyNode(copyFrom);
        this.PartId = copy.PartId;
        this.IsCollapsed = copy.IsCollapsed;
        this.Children = copy.Children;
    }

    private PartsCatalogNode CopyNode(PartsCatalogNode copyFrom)
    {
        var copy = new PartsCatalogNode
        {
            PartId = copyFrom.PartId,
            IsCollapsed = copyFrom.IsCollapsed,
            Children = new List<PartsCatalogNode>(),
        };
        
        // Every node in the source tree needs a non-null Children list, because foreach throws on
        // null.
        foreach(var childNode in copyFrom.Children)
        {
            copy.Children.Add(CopyNode(childNode));
        }

        return copy;
    }
}
