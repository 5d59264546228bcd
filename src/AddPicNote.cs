/*
 * Hands each picture the picture taker loads to the note manager, which opens the approval step.
 * The preview is hidden at start, and the panel on this object is exposed for opening and closing.
 */
using UnityEngine;
using SELVEVIK.UI;
using SELVEVIK.Managers.Panelmanager;

public class AddPicNote : MonoBehaviour
{
    [SerializeField] private AddPicNoteMgr noteMgr;
    [SerializeField] private PictureTaker picTaker;
    public Panel panel { get; private set; }
    void Awake()
    {
        if(TryGetComponent(out Panel panel))
        {
            this.panel = panel;
        }
    }

    private void Start()
    {
        if (picTaker != null)
        {
            picTaker.ShowPreview(false);
            picTaker.onImageLoaded.AddListener(onImageLoaded);
        }
    }

    private void onImageLoaded(Sprite sprite)
    {
        noteMgr.onImgLoaded(sprite);
    }
}
