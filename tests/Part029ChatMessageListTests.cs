using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Lists;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029 (subfolders): the call's chat message list: each message a row saying who sent it, and
/// the list emptied when the call ends; a knowledge base item sent in the chat, starred from its row.
/// </summary>
public class Part029ChatMessageListTests
{
    /// <summary>The call's chat list on a canvas, its rows showing a sent knowledge base item in their item viewer.</summary>
    private static (ChatMessageListViewer List, Dictionary<string, ScriptableObject> Assets) NewList()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { id = "u-ana", Name = "Ana" };
        GameObject rowObject = new GameObject("Message Row", typeof(RectTransform));
        rowObject.SetActive(false);
        var row = rowObject.AddComponent<RoomChatMessageListItem>();
        Fill(row);
        var item = Child("Item", rowObject.transform).AddComponent<InnovationJam.UI.ScriptableData.ChatKnowledgebaseItemViewer>();
        Fill(item);
        Get<FrontlineButton>(item, "itemButton").textRef = Child("Name", item.transform).AddComponent<FrontlineText>();
        Get<FrontlineButton>(item, "addToFavoriteToggle").isToggle = true;
        SetField(row, "projectItemViewer", item);
        Player.AsPrefab(rowObject);
        rowObject.SetActive(true);

        GameObject listObject = Child("Chat Messages", canvas, false);
        var list = listObject.AddComponent<ChatMessageListViewer>();
        list.Parameters.Content = (RectTransform)Child("Content", listObject.transform).transform;
        list.Parameters.ItemPrefab = (RectTransform)rowObject.transform;
        list.AllMessages = new List<RoomChatMessageData>();
        Dictionary<string, ScriptableObject> assets = WireAssets(list);
        listObject.SetActive(true);
        Player.RunFrames(3);
        return (list, assets);
    }

    [Fact]
    public void TheMessagesShowWhoSentThem_AndTheListEmptiesWhenTheCallEnds()
    {
        var (list, assets) = NewList();

        list.AddMessage(new RoomChatMessageData { Sender = new ChatSender { id = "u-ana", Name = "Ana" }, MessageText = "Seal replaced", MessageDataType = "text", UTCTimestamp = DateTime.UtcNow });
        list.AddMessage(new RoomChatMessageData { Sender = new ChatSender { id = "u-ben", Name = "Ben" }, MessageText = "Thanks", MessageDataType = "text", UTCTimestamp = DateTime.UtcNow });
        Player.RunFrames(3);
        RoomChatMessageListItem[] rows = list.Parameters.Content.GetComponentsInChildren<RoomChatMessageListItem>();
        Assert.Equal(new[] { ("from: Me", "Seal replaced"), ("from: Ben", "Thanks") }, rows.Select(row => (row.FromHolder.text, row.Msg.text)).ToArray());

        ((Variable<int>)assets["missedMessagesCount"]).Value = 2;
        Raise(assets["endRemoteSupportCallEvent"]);
        Player.RunFrames(2);
        Assert.Empty(list.AllMessages);
        Assert.Equal(0, ((Variable<int>)assets["missedMessagesCount"]).Value);
        Assert.Empty(list.Parameters.Content.GetComponentsInChildren<RoomChatMessageListItem>());
    }

    [Fact]
    public void AnItemSentInTheChat_ShowsInItsRow_AndItsStarAddsItToTheFavourites()
    {
        var (list, _) = NewList();
        var starred = new List<ChatProjectItemData>();
        list.OnAddItemToFavorites = starred.Add;
        var manual = new ChatProjectItemData { Identifier = "i-manual", Name = "Pump manual" };
        list.AddMessage(new RoomChatMessageData { Sender = new ChatSender { id = "u-ben", Name = "Ben" }, MessageDataType = "attached_procedure", ProjectItemData = manual, UTCTimestamp = DateTime.UtcNow });
        Player.RunFrames(3);

        var item = list.Parameters.Content.GetComponentInChildren<InnovationJam.UI.ScriptableData.ChatKnowledgebaseItemViewer>();
        Assert.Equal("Pump manual", Get<FrontlineButton>(item, "itemButton").textRef.text);
        Click(Get<FrontlineButton>(item, "addToFavoriteToggle"));
        Assert.Same(manual, Assert.Single(starred));
    }
}
