using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, the knowledge base on phones: MobileKnowledgeBasePageViewer lists projects, or a
/// folder's folders and items with its digital twins apart, through pooled
/// MobileKnowledgeBaseItemViewer rows, and reports the row the user picks.
/// </summary>
public class Part029MobileKnowledgeBaseTests
{
    /// <summary>A row prefab as the viewers manager holds it.</summary>
    private static MobileKnowledgeBaseItemViewer NewRowPrefab()
    {
        var row = Widget<MobileKnowledgeBaseItemViewer>("Knowledge Base Row", null);
        row.gameObject.SetActive(false);
        SetField(row, "backgroundButton", Widget<TeldazoButton>("Background", row.transform));
        SetField(row, "itemName", Widget<TeldazoText>("Name", row.transform));
        SetField(row, "itemDetails", Widget<TeldazoText>("Details", row.transform));
        SetField(row, "dateText", Widget<TeldazoText>("Date", row.transform));
        SetField(row, "itemTypeIcon", Widget<TeldazoIcon>("Type", row.transform));
        SetField(row, "openFolderIcon", Widget<RectTransform>("Open Folder", row.transform).gameObject);
        SetField(row, "isUnpublishedIndicator", Widget<RectTransform>("Unpublished", row.transform).gameObject);
        row.gameObject.SetActive(true);
        return Player.AsPrefab(row.gameObject).GetComponent<MobileKnowledgeBaseItemViewer>();
    }

    private static MobileKnowledgeBasePageViewer NewPage()
    {
        Transform canvas = NewCanvas();
        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        SetField(viewersObject.AddComponent<ViewersManager>(), "prefabs", new List<Viewer> { NewRowPrefab() });
        viewersObject.SetActive(true);

        GameObject pageObject = Widget<RectTransform>("Knowledge Base Page", canvas).gameObject;
        pageObject.SetActive(false);
        var page = pageObject.AddComponent<MobileKnowledgeBasePageViewer>();
        Transform t = pageObject.transform;
        SetField(page, "search", Widget<FrontlineInputField>("Search", t));
        SetField(page, "searchMagnifyingGlass", Widget<FrontlineIcon>("Magnifier", t));
        SetField(page, "clearSearchButton", Button("Clear Search", t));
        SetField(page, "searchHolder", Widget<RectTransform>("Search Holder", t).gameObject);
        SetField(page, "previousFolderButtonHolder", Widget<RectTransform>("Previous Holder", t).gameObject);
        SetField(page, "previousFolderButton", Button("Previous Folder", t));
        SetField(page, "returnToProjectsButton", Button("Return To Projects", t));
        SetField(page, "togglesHolder", Widget<RectTransform>("Toggles", t).gameObject);
        FrontlineButton itemsToggle = Button("Items Toggle", t), twinsToggle = Button("Twins Toggle", t);
        itemsToggle.isToggle = twinsToggle.isToggle = true;
        SetField(page, "itemsAndFoldersToggle", itemsToggle);
        SetField(page, "digitalTwinsToggle", twinsToggle);
        foreach (string list in new[] { "itemsAndFolders", "digitalTwins" })
        {
            ScrollRect scroll = Widget<ScrollRect>(list + " Scroll", t);
            scroll.content = Widget<RectTransform>(list + " Content", scroll.transform);
            SetField(page, list + "ContentHolder", scroll.gameObject);
            SetField(page, list + "Content", scroll.content);
            SetField(page, list == "itemsAndFolders" ? "itemsScrollRect" : "digitalTwinsScrollRect", scroll);
        }
        SetField(page, "folderName", Widget<FrontlineText>("Folder Name", t));
        SetField(page, "itemsRefreshIcon", Widget<FrontlineIcon>("Items Refresh", t));
        SetField(page, "digitalTwinsRefreshIcon", Widget<FrontlineIcon>("Twins Refresh", t));
        new Part029Assets().Wire(page);
        pageObject.SetActive(true);
        Player.Step();
        return page;
    }

    private static string[] Rows(MobileKnowledgeBasePageViewer page, string list) =>
        page.transform.Find(list + " Scroll/" + list + " Content").GetComponentsInChildren<MobileKnowledgeBaseItemViewer>()
            .Select(row => row.transform.Find("Name").GetComponent<TeldazoText>().text).ToArray();

    private static void Pick(MobileKnowledgeBasePageViewer page, string list, int index) =>
        Click(page.transform.Find(list + " Scroll/" + list + " Content").GetComponentsInChildren<MobileKnowledgeBaseItemViewer>()[index].transform.Find("Background"));

    [Fact]
    public void MobileKnowledgeBasePageViewer_ListsAFoldersItemsApartFromItsTwinsAndReportsAPick()
    {
        Player.Reset();
        MobileKnowledgeBasePageViewer page = NewPage();
        var chosen = new List<(string Id, bool IsFolder, bool IsProject)>();
        page.GetEvents().OnItemChosen = (id, isFolder, isProject) => chosen.Add((id, isFolder, isProject));
        var projects = new KnowledgeBasePageData { Projects = new List<Project> { new Project { ProjectIdentifier = "p-pumps", ProjectName = "Pump maintenance" } } };

        page.Draw(projects);
        page.Draw(projects);
        Pick(page, "itemsAndFolders", 0);
        Assert.Equal(new[] { ("p-pumps", false, true) }, chosen);

        // A pull asks for a refresh; the page hidden during the cooldown and shown again, a pull asks again.
        int refreshes = 0;
        Get<ScriptableEvent>(Get<object>(page, "onRefreshKnowledgeBaseEvent"), "_event").Event += () => refreshes++;
        ScrollRect itemsScroll = page.transform.Find("itemsAndFolders Scroll").GetComponent<ScrollRect>();
        itemsScroll.content.anchoredPosition = new Vector2(0, -150);
        itemsScroll.onValueChanged.Invoke(Vector2.zero);
        page.gameObject.SetActive(false);
        page.gameObject.SetActive(true);
        itemsScroll.onValueChanged.Invoke(Vector2.zero);
        Assert.Equal(2, refreshes);
        itemsScroll.content.anchoredPosition = Vector2.zero;

        page.Draw(new KnowledgeBasePageData
        {
            CurrentFolderName = "Daily checks",
            PreviousFolderName = "Pump maintenance",
            Folders = new List<Folder> { new Folder { FolderIdentifier = "f-seals", FolderName = "Seals", NumberOfItems = 2 } },
            Procedures = new List<Procedure>
            {
                new Procedure { ProcedureIdentifier = "i-seal", ProcedureName = "Replace the pump seal", IsPublished = true },
                new Procedure { ProcedureIdentifier = "i-twin", ProcedureName = "Pump twin", ProcedureType = ProcedureTypeEnum.Fusion, IsPublished = true }
            }
        });

        Assert.Equal(new[] { "Seals", "Replace the pump seal" }, Rows(page, "itemsAndFolders"));
        Assert.True(page.transform.Find("Toggles").gameObject.activeSelf);
        Assert.Equal("Daily checks", page.transform.Find("Folder Name").GetComponent<FrontlineText>().text);
        Pick(page, "itemsAndFolders", 0);
        page.transform.Find("Twins Toggle").GetComponent<FrontlineButton>().isOn = true;
        Assert.Equal(new[] { "Pump twin" }, Rows(page, "digitalTwins"));
        Pick(page, "digitalTwins", 0);
        Assert.Equal(new[] { ("p-pumps", false, true), ("f-seals", true, false), ("i-twin", false, false) }, chosen);

        // The row that showed an unpublished item, drawn again as a folder, has no unpublished mark.
        page.Draw(new KnowledgeBasePageData { Folders = new List<Folder>(), Procedures = new List<Procedure> { new Procedure { ProcedureIdentifier = "i-draft", ProcedureName = "Draft check" } } });
        Transform draftRow = page.transform.Find("itemsAndFolders Scroll/itemsAndFolders Content").GetChild(0);
        Assert.True(draftRow.Find("Unpublished").gameObject.activeSelf);
        page.Draw(new KnowledgeBasePageData { Folders = new List<Folder> { new Folder { FolderIdentifier = "f-seals", FolderName = "Seals", NumberOfItems = 2 } }, Procedures = new List<Procedure>() });
        Assert.Equal("Seals", draftRow.Find("Name").GetComponent<TeldazoText>().text);
        Assert.False(draftRow.Find("Unpublished").gameObject.activeSelf);
    }
}
