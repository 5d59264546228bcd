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
/// Part 029, picture notes: a picture taken with the camera goes to the approval panel, and the
/// note approved with its comment joins the gallery (AddPicNoteMgr, AddPicNote, ApproveNote); the
/// note panel's live camera preview, as far as the camera stand-in goes.
/// </summary>
public class Part029PictureNotesTests
{
    [Fact]
    public void AddPicNoteMgr_APictureTakenAndApprovedWithACommentJoinsTheNotes()
    {
        Player.Reset();
        string picture = Path.Combine(FreshDataFolder(), "flange.png");
        var texture = new Texture2D(8, 4);
        File.WriteAllBytes(picture, texture.EncodeToPNG());
        NativeCamera.PicturePath = picture;
        Transform canvas = NewCanvas();
        GameObject managerObject = Child("Notes", canvas, false);
        var manager = managerObject.AddComponent<AddPicNoteMgr>();
        int changes = 0;
        manager.OnNotesChanged.AddListener(() => changes++);

        GameObject addObject = Child("Add Note", managerObject.transform);
        addObject.AddComponent<Panel>();
        manager.AddNotePanel = addObject.AddComponent<AddPicNote>();
        var taker = Widget<PictureTaker>("Picture Taker", addObject.transform);
        Fill(taker);
        // This layout shows no file name.
        SetField(taker, "pictureFileName", null);
        SetField(manager.AddNotePanel, "noteMgr", manager);
        SetField(manager.AddNotePanel, "picTaker", taker);

        GameObject approveObject = Child("Approve Note", managerObject.transform);
        approveObject.AddComponent<Panel>();
        manager.NoteApprovePanel = approveObject.AddComponent<ApproveNote>();
        Fill(manager.NoteApprovePanel);
        SetField(manager.NoteApprovePanel, "noteMgr", manager);
        TMP_InputField comment = Get<TMP_InputField>(manager.NoteApprovePanel, "input");

        GameObject galleryObject = Child("Gallery", managerObject.transform);
        galleryObject.AddComponent<Panel>();
        manager.MediaGalleryPanel = galleryObject.AddComponent<ViewNotes>();
        GameObject notePrefab = Child("Note", null);
        var note = notePrefab.AddComponent<NoteItem>();
        Fill(note);
        Player.AsPrefab(notePrefab);
        SetField(manager.MediaGalleryPanel, "noteMgr", manager);
        SetField(manager.MediaGalleryPanel, "noteItemPrefab", note);
        Fill(manager.MediaGalleryPanel);
        managerObject.SetActive(true);
        Player.Step();

        taker.takePictureButton.Click();
        Assert.True(Player.RunUntil(() => Get<Image>(manager.NoteApprovePanel, "pic").sprite != null, 3000));
        Assert.True(approveObject.GetComponent<Panel>().IsPanelOpen);
        Assert.Equal(8, Get<Image>(manager.NoteApprovePanel, "pic").sprite.texture.width);

        comment.text = "Corroded flange";
        manager.NoteApprovePanel.OnOkClick();
        // A second tap on OK adds nothing more.
        manager.NoteApprovePanel.OnOkClick();

        NoteData saved = manager.GetNotesList().Single();
        Assert.Equal("Corroded flange", saved.note);
        Assert.Equal(8, saved.sprite.texture.width);
        Assert.Equal(1, changes);
        Assert.True(galleryObject.GetComponent<Panel>().IsPanelOpen);
        NativeCamera.PicturePath = null;
    }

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
