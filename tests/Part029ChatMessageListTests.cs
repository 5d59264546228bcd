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
/// the list emptied when the call ends.
/// </summary>
public class Part029ChatMessageListTests
{
    [Fact]
    public void TheMessagesShowWhoSentThem_AndTheListEmptiesWhenTheCallEnds()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { id = "u-ana", Name = "Ana" };
        GameObject rowObject = new GameObject("Message Row", typeof(RectTransform));
        rowObject.SetActive(false);
        Fill(rowObject.AddComponent<RoomChatMessageListItem>());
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
}
