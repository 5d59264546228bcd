using System.Linq;
using Xunit;

/// <summary>
/// Part 037: the hierarchical list the parts and procedure lists draw from.
/// </summary>
public class Part037OrderedHierarchicalListTests
{
    private static DigitalTwinProcedureItemData Item(string identifier, bool isFolder = false) =>
        new DigitalTwinProcedureItemData { Identifier = identifier, Name = identifier, IsFolder = isFolder };

    private static string Visible(OrderedHierarchicalList<DigitalTwinProcedureItemData> list) =>
        string.Join(" ", list.Select(item => new string('-', item.Indent) + item.Identifier));

    [Fact]
    public void OrderedHierarchicalList_KeepsEachItemUnderItsParent_CollapsesSubtrees_AndOpensThePathToAnItem()
    {
        var list = new OrderedHierarchicalList<DigitalTwinProcedureItemData>();
        list.Add(Item("engine", true), "");
        // A child may arrive before its parent: it waits at root level until the parent comes.
        list.Add(Item("fuel pump"), "fuel");
        list.Add(Item("pistons"), "engine");
        list.Add(Item("fuel", true), "engine");
        list.Add(Item("filter"), "fuel");
        list.Add(Item("brakes", true), "");

        Assert.Equal("engine -pistons -fuel --fuel pump --filter brakes", Visible(list));
        Assert.True(list.Find(item => item.Identifier == "fuel").CanCollapsed);
        Assert.False(list.Find(item => item.Identifier == "brakes").CanCollapsed);

        list.CollapseItem("fuel");
        list.CollapseItem("engine");
        Assert.Equal("engine brakes", Visible(list));
        Assert.Equal(6, list.TotalCount);

        // Opening the path to a deep item opens each ancestor from the root down.
        list.OpenItemPath("filter");
        Assert.Equal("engine -pistons -fuel --fuel pump --filter brakes", Visible(list));

        // A folder that loses its last item stops being collapsible; removing a folder takes its subtree.
        DigitalTwinProcedureItemData fuel = list.Find(item => item.Identifier == "fuel");
        Assert.True(list.Remove(list.Find(item => item.Identifier == "fuel pump")));
        Assert.True(fuel.CanCollapsed);
        Assert.True(list.Remove(list.Find(item => item.Identifier == "filter")));
        Assert.False(fuel.CanCollapsed);
        Assert.Equal("engine -pistons -fuel brakes", Visible(list));

        Assert.True(list.Remove(list.Find(item => item.Identifier == "engine")));
        Assert.Equal("brakes", Visible(list));
        Assert.Equal(1, list.TotalCount);
        Assert.False(list.Remove(fuel));

        // A removed item is gone by its identifier too: one made again under that name is listed.
        Assert.False(list.Contains(Item("engine")));
        list.Insert(0, Item("engine", true));
        Assert.Equal("engine brakes", Visible(list));
    }
}
