/*
 * Owns the gallery's list of note items, creating each from a prefab under the holder and
 * destroying them on delete. Selection mode shows every item's checkbox and the bottom panel, and
 * the title reports the selected count. When that count drops to zero, selection mode switches
 * itself off. Deletions share one path that destroys the items, refreshes the count and raises the
 * manager's change event.
 */
using System.Collections.Generic;
using SELVEVIK.UI;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class ViewNotes : MonoBehaviour
{
    [SerializeField] private AddPicNoteMgr noteMgr;
    [SerializeField] private NoteItem noteItemPrefab;
    [SerializeField] private Transform notesHolder;
    [SerializeField] private GameObject botPanel;
    [SerializeField] private TextMeshProUGUI titleText;
    public Panel panel { get; private set; }

    void Awake()
    {
        if(this.panel == null)
        {
            if(TryGetComponent(out Panel panel))
            {
                this.panel = panel;
            }
        }
    }

    public List<NoteItem> notes { get; private set; } = new List<NoteItem>();
    public void AddNote(Sprite sprite, string text)
    {
        var ni = Instantiate(this.noteItemPrefab);
        ni.transform.SetParent(this.notesHolder, false);
        ni.Set(sprite, text);
        // The back-reference lets the item report clicks, long presses and checkbox changes to
        // this gallery.
        ni.notesGallery = this;
        this.notes.Add(ni);
    }

    public void ShowCheckboxes(bool show)
    {
        Debug.Log(string.Format("Showing checkboxes: {0}", show));
        foreach(NoteItem note in this.notes)
        {
            note.ShowCheckbox(show);
        }
        this.botPanel.SetActive(show);
        if (show)
        {
            // Showing with nothing selected counts zero and turns selection mode straight back
            // off.
            this.UpdateToggles();
        }
        else
        {
            titleText.text = "Back To Procedure";
        }
    }

    public void OnCheckboxToggle(NoteItem item,bool isChecked)
    {
        UpdateToggles();
    }

    private void UpdateToggles()
    {
        int count = 0;
        foreach (NoteItem note in this.notes)
            if (note.GetCheckboxVal())
                count++;
        Debug.Log(string.Format("{0} selected", count));
        if (count == 0)
        {
            // Recursion stops here, since ShowCheckboxes(false) does not call back into this
            // method.
            ShowCheckboxes(false);
        }
        else
        {
            titleText.text = string.Format("{0} Items selected", count);
        }
    }

    public void OnSelectAllClick()
    {
        bool isAllSelected = true;
        // If every item is checked, all are cleared; otherwise all are checked. With 2 of 3
        // checked, all three become checked. With no items, nothing is set and the count of zero
        // leaves selection mode.
        foreach (NoteItem note in this.notes)
        {
            if (!note.GetCheckboxVal())
            {
                isAllSelected = false;
                break;
            }
        }

        foreach (NoteItem note in this.notes)
        {
            // Silent sets avoid one toggle event per item; the single UpdateToggles call below
            // refreshes the title once.
            note.SetCheckboxVal(!isAllSelected, false);
        }
        UpdateToggles();
    }

    public void OnDeleteClick()
    {
        List<NoteItem> toDelete = new List<NoteItem>();
        foreach (NoteItem note in this.notes)
        {
            if (note.GetCheckboxVal())
            {
                toDelete.Add(note);
            }
        }

        DeleteList(toDelete);
        
    }

    private void DeleteList(List<NoteItem> toDelete)
    {
        foreach (NoteItem note in toDelete)
        {
            RemoveNote(note);
        }

        // An empty list changes nothing, so no count refresh or change event follows.
        if (toDelete.Count > 0)
        {
            this.UpdateToggles();
            this.noteMgr.OnNotesChanged.Invoke();
        }
    }

    public void DeleteAll()
    {
        DeleteAll(true);
    }

    public void DeleteAll(bool ask)
    {
        if (this.notes.Count > 0)
        {
            if (ask)
            {
                // The plural suffix follows the count: 1 gives "item" and 3 gives "items".
                MaterialUI.DialogManager.ShowAlert(string.Format("Are you sure want to delete {0} media item{1}?", notes.Count, (notes.Count > 1) ? "s" : ""),
                () => {
                    // A copy is passed because DeleteList removes from this.notes while iterating
                    // its argument.
                    DeleteList(new List<NoteItem>(this.notes));
                },
                "Yes",
                "Delete All Media",
                null,
                () => { },
                "Cancel"
                );
            }
            else
            {
                DeleteList(new List<NoteItem>(this.notes));
            }
        }
        else
        {
            Debug.Log("No notes to delete");
        }
    }

    private void RemoveNote(NoteItem note)
    {
        // Unity's Destroy takes effect after the current update, so the item is removed from the
        // list while it still exists.
        Destroy(note.gameObject);
        this.notes.Remove(note);
    }

    public void DeleteNote(NoteItem note)
    {
        if (this.notes.Contains(note))
        {
            RemoveNote(note);
        }
        else
        {
            Debug.LogWarning("Note not found, cannot delete");
        }
    }

    public void OnNoteClick(NoteItem note)
    {
        this.noteMgr.OnNoteClick(note);
    }
}
