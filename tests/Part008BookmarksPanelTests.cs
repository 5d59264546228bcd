using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.Data;
using SELVEVIK.Modules.Bookmarks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 008: the bookmarks side panel over the twin's bookmarks controller (its lists from the
/// backend's stand-in): the list and its search, the new-bookmark button, the offline header after
/// 30 s without the socket; and the info panel of a bookmark.
/// </summary>
public class Part008BookmarksPanelTests
{
    private sealed class Panel
    {
        public Part008BookmarksTests.TwinScene Twin;
        public BookmarksPanelViewer Viewer;
        public BookmarksListViewer List;
        public ScriptableBoolVariable IsOpen, IsSocketConnected, IsOperationOn;
    }

    /// <summary>The twin's bookmarks panel with its list, sharing the controller's variables, opened with two bookmarks of the user's.</summary>
    private static Panel OpenPanel(Backend.BackendHost backend)
    {
        TestHost.NewThemeManager();
        var panel = new Panel { Twin = Part008BookmarksTests.BuildScene() };
        Part008BookmarksTests.OpenTwin(panel.Twin);
        foreach (string name in new[] { "Front view", "Pump side" })
        {
            int count = panel.Twin.MyBookmarks.Value.Count;
            Raise(panel.Twin.Events["createNewBookmarkEvent"], name);
            Assert.True(Player.RunUntil(() => panel.Twin.MyBookmarks.Value.Count == count + 1, 3000));
        }

        BookmarksController controller = panel.Twin.Controller;
        var activeUser = Get<ScriptableObject>(controller, "activeUser");
        var publicView = Get<ScriptableObject>(controller, "isPublicBookmarksViewSelected");
        var host = new GameObject("Bookmarks Panel", typeof(RectTransform));
        host.SetActive(false);
        panel.Viewer = host.AddComponent<BookmarksPanelViewer>();
        Part037Host.FillViews(panel.Viewer);
        Get<FrontlineButton>(panel.Viewer, "myBookmarksButton").isToggle = true;
        Get<FrontlineButton>(panel.Viewer, "publicBookmarksButton").isToggle = true;
        SetField(panel.Viewer, "isBookmarksPanelOpen", panel.IsOpen = Get<ScriptableBoolVariable>(controller, "isBookmarksPanelOpen"));
        SetField(panel.Viewer, "isSocketConnected", panel.IsSocketConnected = ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        SetField(panel.Viewer, "isOperationOn", panel.IsOperationOn = ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        SetField(panel.Viewer, "isNoDeviceOpenVariable", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        Get<ScriptableBoolVariable>(panel.Viewer, "isNoDeviceOpenVariable").Value = true;
        panel.IsSocketConnected.Value = true;
        SetField(panel.Viewer, "activeUser", activeUser);
        SetField(panel.Viewer, "isPublicBookmarksViewSelected", publicView);
        SetField(panel.Viewer, "myBookmarksList", panel.Twin.MyBookmarks);
        SetField(panel.Viewer, "publicBookmarksList", panel.Twin.PublicBookmarks);
        SetField(panel.Viewer, "requestBookmarkDataFromServerEvent", new ScriptableEventInvoker((ScriptableEvent)panel.Twin.Events["requestBookmarkDataFromServerEvent"]));
        Part037Host.WireAssets(panel.Viewer);

        // The list under the panel: one row per bookmark, made from its row prefab.
        var row = Player.AsPrefab(new GameObject("Bookmark Item", typeof(RectTransform)));
        row.SetActive(false);
        var item = row.AddComponent<BookmarkItemViewer>();
        Part037Host.FillViews(item);
        FrontlineButton favorite = Get<FrontlineButton>(item, "bookmarkFavoriteButton");
        favorite.iconRef = Child("Icon", favorite.transform).AddComponent<FrontlineIcon>();
        SetField(item, "activeUser", activeUser);
        row.SetActive(true);
        GameObject listObject = Get<GameObject>(panel.Viewer, "bookmarksListHolder");
        listObject.SetActive(false);
        panel.List = listObject.AddComponent<BookmarksListViewer>();
        panel.List.Parameters.Content = Child("Content", listObject.transform).GetComponent<RectTransform>();
        panel.List.Parameters.ItemPrefab = (RectTransform)row.transform;
        SetField(panel.List, "searchInputField", Get<FrontlineInputField>(panel.Viewer, "bookmarkSearchInputField"));
        SetField(panel.List, "activeUser", activeUser);
        SetField(panel.List, "isPublicBookmarksViewSelected", publicView);
        SetField(panel.List, "myBookmarksList", panel.Twin.MyBookmarks);
        SetField(panel.List, "publicBookmarksList", panel.Twin.PublicBookmarks);
        Part037Host.WireAssets(panel.List);
        listObject.SetActive(true);
        host.SetActive(true);
        Player.RunFrames(2);

        panel.IsOpen.Value = true;
        Player.RunFrames(2);
        return panel;
    }

    private static List<string> Rows(Panel panel) =>
        panel.List.Parameters.Content.GetComponentsInChildren<BookmarkItemViewer>().Select(row => Get<FrontlineText>(row, "bookmarkNameText").text).ToList();

    [Fact]
    public void TheUsersBookmarksAreListed_ASearchNarrowsThem_AndNewBookmarkOpensTheCreationUnlessAnOperationRuns()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            Panel panel = OpenPanel(backend);
            Assert.True(Get<GameObject>(panel.Viewer, "bookmarksPanel").activeSelf);
            Assert.Equal(new[] { "Front view", "Pump side" }, Rows(panel).OrderBy(name => name));

            Get<FrontlineInputField>(panel.Viewer, "bookmarkSearchInputField").text = "Pump S";
            Player.RunFrames(2);
            Assert.Equal(new[] { "Pump side" }, Rows(panel));

            int opened = 0;
            Part037Host.Asset<ScriptableEvent>(panel.Viewer, "openBookmarkPanelEvent").Event += () => opened++;
            panel.IsOperationOn.Value = true;
            Get<FrontlineButton>(panel.Viewer, "newBookmarkButton").Click();
            Assert.Equal(0, opened);
            Assert.Equal("Please close all active operations", ToastManager.Toasts.Last().content);
            panel.IsOperationOn.Value = false;
            Get<FrontlineButton>(panel.Viewer, "newBookmarkButton").Click();
            Assert.Equal(1, opened);

            Get<FrontlineButton>(panel.Viewer, "closeButton").Click();
            Assert.False(Get<GameObject>(panel.Viewer, "bookmarksPanel").activeSelf);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void After30sWithoutTheSocketThePanelGoesOffline_AndBackOnlineItAsksForTheBookmarksAgain()
    {
        Player.Reset();
        FreshDataFolder();
        using var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        try
        {
            Panel panel = OpenPanel(backend);
            int requests = 0;
            ((ScriptableEvent)panel.Twin.Events["requestBookmarkDataFromServerEvent"]).Event += () => requests++;
            var header = Get<FrontlineText>(panel.Viewer, "headerText");

            panel.IsSocketConnected.Value = false;
            Player.RunFrames(60 * 20);
            Assert.NotEqual("Bookmarks (Offline)", header.text);
            Player.RunFrames(60 * 11);
            Assert.Equal("Bookmarks (Offline)", header.text);
            Assert.Equal(1, requests);
            Assert.StartsWith("You are currently offline", ToastManager.Toasts.Last().content);

            panel.IsSocketConnected.Value = true;
            Assert.Equal("Bookmarks", header.text);
            Assert.Equal(2, requests);
            Assert.Equal("You are back online.", ToastManager.Toasts.Last().content);

            // A short drop never shows.
            panel.IsSocketConnected.Value = false;
            Player.RunFrames(60 * 5);
            panel.IsSocketConnected.Value = true;
            Player.RunFrames(60 * 30);
            Assert.Equal("Bookmarks", header.text);
            Assert.Equal(2, requests);
        }
        finally
        {
            UnwireGenericNetwork();
        }
    }

    [Fact]
    public void TheInfoOfABookmarkShowsItsNameOwnerAndLastUpdate_AndCloses()
    {
        Player.Reset();
        var host = new GameObject("Bookmark Info", typeof(RectTransform));
        host.SetActive(false);
        var info = host.AddComponent<BookmarkInfoPanelViewer>();
        Part037Host.FillViews(info);
        Dictionary<string, ScriptableObject> events = WireEvents(info);
        host.SetActive(true);
        GameObject holder = Get<GameObject>(info, "panelHolder");
        Assert.False(holder.activeSelf);

        var updated = new System.DateTime(2026, 3, 4, 5, 6, 7, System.DateTimeKind.Utc);
        Raise(events["showBookmarkInfoEvent"], new ShortBookmarkData
        {
            BookmarkName = "Front view", LastUpdate = updated,
            Owner = new SELVEVIK.Data.Users.AppUserShort { Name = "Ana", LastName = "Lopez", Email = "ana@acme.test" }
        });
        Assert.True(holder.activeSelf);
        Assert.Equal("Front view", Get<FrontlineText>(info, "nameText").text);
        Assert.Equal("Ana Lopez, ana@acme.test", Get<FrontlineText>(info, "createdByText").text);
        Assert.Equal(updated.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture), Get<FrontlineText>(info, "lastUpdatedText").text);

        Get<FrontlineButton>(info, "closeButton").Click();
        Assert.False(holder.activeSelf);
    }
}
