using System.IO;
using System.Linq;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, picture notes: the note panel's live camera preview, as far as the camera stand-in goes
/// (a note taken, approved and listed is the start's test).
/// </summary>
public class Part029PictureNotesTests
{
    [Fact]
    public void AddNotePanel_TakingAPictureShowsTheLiveCameraFeed()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject panelObject = Child("Add Note Panel", canvas, false);
        var panel = panelObject.AddComponent<AddNotePanel>();
        panel.input = Widget<TMP_InputField>("Input", panelObject.transform);
        panel.picImg = Widget<RawImage>("Picture", panelObject.transform);
        panelObject.SetActive(true);

        panel.OnPicTakeClick();

        var feed = Assert.IsType<WebCamTexture>(panel.picImg.texture);
        Assert.True(feed.isPlaying);
    }
}
