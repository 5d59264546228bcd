/*
 * Shows one note's picture and text in a panel and remembers that note, so Delete can ask the
 * manager to remove it from the gallery before closing.
 */
using SELVEVIK.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class ViewNote : MonoBehaviour
{
    private Panel panel;
    [SerializeField] private AddPicNoteMgr noteMgr;
    [SerializeField] private Image pic;
    [SerializeField] private TextMeshProUGUI text;
    private NoteItem currNote;
    void Awake()
    {
        TryGetComponent(out panel);
    }
    public void Show(NoteItem note)
    {
        this.currNote = note;
        this.pic.sprite = note.pic.sprite;
        this.text.text = note.text;
        this.panel.OpenPanel();
    }
    public void OnBackClick()
    {
        this.panel.ClosePanel();
    }

    public void OnDeleteClick()
    {
        // The remembered note is the one last passed to Show.
        this.noteMgr.DeleteNote(this.currNote);
        this.panel.ClosePanel();
    }
}
