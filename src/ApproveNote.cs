/*
 * Shows a loaded picture for approval with an empty comment field. On OK it passes the comment and
 * sprite to the note manager and closes. The picture is fitted to its holder on open and again one
 * frame after each screen size change. A flag blocks repeated OK clicks until an external approval
 * event resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SELVEVIK.UI;
using SELVEVIK.Managers.Panelmanager;

public class ApproveNote : MonoBehaviour
{
    Panel panel;
    [SerializeField] private AddPicNoteMgr noteMgr;
    [SerializeField] private Image pic;
    [SerializeField] private RectTransform picHolder;
    [SerializeField] private TMP_InputField input;
    private bool okWasClicked = false;
    void Awake()
    {
        TryGetComponent(out panel);
    }

    private void Start()
    {
        ProcedureSessionRuntimeManager.OnNoteApproved += () => this.okWasClicked = false;
    }

    public void Open(Sprite sprite)
    {
        this.pic.sprite = sprite;
        this.input.text = "";
        panel.OpenPanel();
        this.FitPic();
    }

    public void OnOkClick()
    {
        // Extra clicks are ignored so one picture can't be added twice before the reset event
        // fires.
        if (okWasClicked) return;
        okWasClicked = true;
        noteMgr.OnApproveNote(input.text, pic.sprite);
        panel.ClosePanel();
    }

    public void OnCancelClick()
    {
        panel.ClosePanel();
    }

    [ContextMenu("fitPic")]
    private void FitPic()
    {
        if (this.pic != null && this.pic.sprite != null)
        {
            float picRatio = this.pic.sprite.rect.width / this.pic.sprite.rect.height;
            float holderRatio = this.picHolder.rect.width / this.picHolder.rect.height;
            // Fits inside the holder keeping aspect: a 200x100 picture (ratio 2) in a 100x100
            // holder (ratio 1) is wider, so it gets width 100 and height 100/2 = 50.
            if (picRatio > holderRatio)
            {
                this.pic.rectTransform.sizeDelta = new Vector2(this.picHolder.rect.width, this.picHolder.rect.width / picRatio);
            }
            else
            {
                this.pic.rectTransform.sizeDelta = new Vector2(this.picHolder.rect.height * picRatio, this.picHolder.rect.height);
            }
        }
    }

    private Vector2 prevScreenSize = Vector2.zero;
    void Update()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        if (screenSize != this.prevScreenSize)
        {
            this.prevScreenSize = screenSize;
            Debug.Log(string.Format("Screen size changed to {0},{1}. Refitting pic", screenSize.x, screenSize.y));
            // Waits a frame so the holder's rect has its new size before refitting; the first
            // Update also fits, since the stored size starts at zero.
            StartCoroutine(FitPicNextFrame());
        }
    }

    public IEnumerator FitPicNextFrame()
    {
        yield return null;
        this.FitPic();
    }
}
