using System;
using System.Collections.Generic;
using System.IO;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029: a user's entry in a users list, showing the user and their icon and sending the user
/// on a click.
/// </summary>
public class Part029UserItemViewerTests
{
    /// <summary>What the input module does for a click: press, release, click.</summary>
    private static void Click(GameObject target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void UserListEntry_ShowsTheUserAndTheirIcon_AndAClickSendsTheUser()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject entry = Child("User Item", canvas.transform);
        var viewer = entry.AddComponent<UserItemViewer>();
        var button = Child("Button", entry.transform).AddComponent<FrontlineButton>();
        var title = Child("Title", entry.transform).AddComponent<FrontlineText>();
        var image = Child("Image", entry.transform).AddComponent<FrontlineCustomImage>();
        var clickedEvent = ScriptableObject.CreateInstance<ScriptableEvent<AppUserShort>>();
        SetField(viewer, "userButton", button);
        SetField(viewer, "titleText", title);
        SetField(viewer, "userImage", image);
        SetField(viewer, "onItemClickedEvent", new ScriptableEventInvoker<AppUserShort>(clickedEvent));
        var clicked = new List<AppUserShort>();
        clickedEvent.Event += clicked.Add;
        Player.Step();

        string iconPath = Path.Combine(Path.GetTempPath(), $"round4-user-icon-{Guid.NewGuid():N}.png");
        File.WriteAllBytes(iconPath, new Texture2D(4, 2).EncodeToPNG());
        try
        {
            var user = new AppUserShort { Name = "Dana Levi", UserIcon = iconPath };
            viewer.Initialize(user);
            Assert.Equal("Dana Levi", title.text);

            Assert.True(Player.RunUntil(() => image.sprite != null, 3000));
            Assert.Equal(4, image.sprite.texture.width);

            Click(button.gameObject);
            Assert.Equal(new[] { user }, clicked);
        }
        finally
        {
            File.Delete(iconPath);
        }
    }
}
