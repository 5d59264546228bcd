/*
 * Coordinates the note panels. Adding opens the add panel, a loaded image opens the approval
 * panel, and approval stores the note in the gallery and reopens it. Gallery clicks open the
 * single-note viewer. The gallery's note items are the only store of notes, and OnNotesChanged
 * fires here on approval and from the gallery on list deletions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AddPicNoteMgr : MonoBehaviour
{
    public AddPicNote AddNotePanel;
    public ViewNotes MediaGalleryPanel;
    public ApproveNote NoteApprovePanel;
    public ViewNote NoteViewPanel;
    public UnityEvent OnNotesChanged;
    
    public void AddNote()
    {
        this.AddNotePanel.panel.OpenPanel();
    }

    public void ViewNotes()
    {
        this.MediaGalleryPanel.panel.OpenPanel();
    }

    private void CloseAllPanels()
    {
        this.AddNotePanel.panel.ClosePanel();
        this.MediaGalleryPanel.panel.ClosePanel();
    }

    public void OnAddNoteBackClick()
    {
        CloseAllPanels();
    }

    public void OnViewNotesBackClick()
    {
        // Checkboxes are hidden before closing so the gallery reopens outside selection mode with
        // its default title.
        this.MediaGalleryPanel.ShowCheckboxes(false);
        CloseAllPanels();
    }

    public void onImgLoaded(Sprite sprite)
    {
        NoteApprovePanel.Open(sprite);
    }

    public void OnApproveNote(string comment, Sprite sprite)
    {
        this.MediaGalleryPanel.AddNote(sprite, comment);
        this.MediaGalleryPanel.panel.OpenPanel();
        this.OnNotesChanged.Invoke();
    }

    public List<NoteData> GetNotesList()
    {
        List<NoteData> list = new List<NoteData>();
        // Each call builds a new list of sprite and text pairs in gallery order; an empty gallery
        // yields an empty list.
        foreach(NoteItem note in this.MediaGalleryPanel.notes)
        {
            list.Add(new NoteData(note.pic.sprite, note.text));
        }
        return list;
    }

    public void OnNoteClick(NoteItem note)
    {
        this.NoteViewPanel.Show(note);
    }

    public void DeleteNote(NoteItem note)
    {
        this.MediaGalleryPanel.DeleteNote(note);
    }

    public void DeleteAllNotes()
    {
        // Passing false makes the gallery delete every note without showing its confirmation
        // dialog.
        this.MediaGalleryPanel.DeleteAll(false);
    }
}

public class NoteData
{
    public Sprite sprite;
    public string note;
    public NoteData(Sprite sprite, string note)
    {
        this.sprite = sprite;
        this.note = note;
    }
}
