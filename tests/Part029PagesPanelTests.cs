using Frontline.ScriptableData;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: the main menu's pages panel, showing the chosen page but only the knowledge base while
/// offline.
/// </summary>
public class Part029PagesPanelTests
{
    [Fact]
    public void ThePagesPanel_ShowsTheChosenPage_ButOnlyTheKnowledgeBaseWhileOffline()
    {
        Player.Reset();
        var panelObject = new GameObject("Pages Panel");
        panelObject.SetActive(false);
        var panel = panelObject.AddComponent<InnovationJam.UI.ScriptableData.PagesPanelViewer>();
        var knowledgeBase = new GameObject("Knowledge Base Page");
        var remoteSupport = new GameObject("Remote Support Page");
        var virtualRoom = new GameObject("Virtual Room Page");
        var settingsOpen = Asset<ScriptableBoolVariable>("Is Immersive Room Settings Panel Open");
        settingsOpen.Value = true;
        SetField(panel, "DesktopKnowledgeBasePage", knowledgeBase);
        SetField(panel, "RemoteSupportPage", remoteSupport);
        SetField(panel, "VirtualRoomPage", virtualRoom);
        SetField(panel, "isImmersiveRoomSettingsPanelOpen", settingsOpen);
        panelObject.SetActive(true);
        Player.Step();

        panel.Draw(PageName.RemoteSupport);
        Assert.False(knowledgeBase.activeSelf);
        Assert.True(remoteSupport.activeSelf);
        Assert.False(virtualRoom.activeSelf);
        Assert.False(settingsOpen.Value);

        settingsOpen.Value = true;
        Player.InternetReachability = NetworkReachability.NotReachable;
        panel.Draw(PageName.VirtualRoom);
        Assert.True(knowledgeBase.activeSelf);
        Assert.False(remoteSupport.activeSelf);
        Assert.False(virtualRoom.activeSelf);
        Assert.True(settingsOpen.Value);
    }
}
