/*
 * Shows one list entry for a server-stored Procedure. On Start it fills in the last-modified date.
 * In the big layout it also downloads the cover image and writes it to a local file, falling back
 * to the icon when there is no image or the download fails. A click opens the procedure through a
 * scriptable event, and a right click goes to OnRightClick. Delete and folder moves go to the
 * server first, and the local lists change or the object is destroyed only in their success
 * callbacks. Hovering toggles the outline.
 */
using SELVEVIK.Data;
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SELVEVIK;

using TMPro;
using SELVEVIK.NetworkManager;
using SELVEVIK.Tools;

/// <summary>
/// This item is associated with a procedure file on the server.
/// Opening the procedure is done via a scriptable event invokation.
/// </summary>
public class ProcedureListItem : ListItemBase, IPointerEnterHandler, IPointerExitHandler
{
    public int ID;
    public Procedure ThisProcedure;
    public Image ProcedureImage;
    public TextMeshProUGUI ProcedureTags;
    public TextMeshProUGUI ModifiedDate;
    [SerializeField] Outline outline;

    public UnityEvent OnPressedEvent;

    public bool disableDefaultOpenProcedure;
    public GameObject ProcedureIcon;

    //Project Events
    [SerializeField] ScriptableEventInvoker<Procedure> openProcedureEvent;

    /// <summary>
    /// Initiate by downloading the cover image if one exists for the procedure.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Init();
    }

    public void Init()
    {
        if (ModifiedDate)
        {
            try
            {
                // LastUpdate holds milliseconds as text, so it is divided by 1000 to get seconds.
                // For example, "1500000000000" becomes 1500000000. A parse error is logged and
                // leaves the text unchanged.
                var dateTime = Functions.UnixToDateTime(double.Parse(ThisProcedure.LastUpdate) / 1000.0);
                ModifiedDate.text = dateTime.ToString("dd-MM-yyyy");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        // Outside the big layout neither the cover image nor the icon is changed.
        if (ApplicationConfig.IsBigLayout == true)
        {
            if (string.IsNullOrEmpty(ThisProcedure.coverImg) == false && ProcedureImage)
            {
                // Takes 10 characters that end 4 characters before the end of the path. For a path
                // ending "0123456789.png" this gives "0123456789".
                var fileName = ThisProcedure.coverImg.Substring(ThisProcedure.coverImg.Length - 14, 10);
                NetworkManager.GetFileFromServer(ThisProcedure.coverImg).Then(img =>
                {
                    // The downloaded bytes become a sprite, which is then re-encoded as JPG and
                    // written under fileName.
                    ProcedureImage.sprite = Functions.ToSprite(img, 1024);
                    UnifiedIO.File.WriteBytes(fileName, ImageConversion.EncodeToJPG(ProcedureImage.sprite.texture));
                    ProcedureImage.gameObject.SetActive(true);
                }).Fail(() =>
                {
                    // A failed download falls back to the icon, the same as having no cover image.
                    OnNoCoverImage();
                });
            }
            else
            {
                OnNoCoverImage();
            }
        }
    }
    private void OnNoCoverImage()
    {
        if (ProcedureIcon)
        {
            ProcedureIcon.SetActive(true);
        }
        if (ProcedureImage)
        {
            ProcedureImage.gameObject.SetActive(false);
        }
    }

    public override void OnDelete()
    {
        // The local lists are changed and the object destroyed only after the server confirms the
        // delete.
        NetworkManager.DeleteProcedure(ThisProcedure.ProcedureIdentifier).Then((_o) =>
        {
            SELVEVIK.Static.ApplicationConfig.ProjectProcedures.Remove(ThisProcedure);
            ProjectFileManagerRef.ProcedureList.Remove(this);
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Right Click : OnRightClick. Click : Open Procedure, unless a single click while editing
    /// </summary>
    public override void OnPointerClick(PointerEventData data)
    {
        // Unity's mouse ids are -1 for left, -2 for right and -3 for middle, so both right and
        // middle clicks reach OnRightClick.
        if (data.pointerId < -1)
        {
            OnRightClick();
            return;
        }

        // When not editing, any click opens the procedure. While editing, only a click count equal
        // to RequiredClicks opens it.
        if (data.clickCount == RequiredClicks || IsEditing == false)
        {
            OnOpenProcedure();
            return;
        }
        else
        {
            //If one click and is editing then call rename first
            base.OnPointerClick(data);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (outline)
            outline.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (outline)
            outline.enabled = false;
    }

    public void OnOpenProcedure()
    {
        // When disableDefaultOpenProcedure is set, only the open event is skipped. OnPressedEvent
        // and the click sound still fire.
        if (!disableDefaultOpenProcedure)
            openProcedureEvent.Invoke(ThisProcedure);

        OnPressedEvent.Invoke();

        Singleton<GlobalAudioPlayer>.Instance.PlaySound("click", this.gameObject);
    }

    public override void OnChangeFolder(string newFolder)
    {
        //Send to Server
        NetworkManager.changeProcedureFolder(ThisProcedure.ProcedureIdentifier, newFolder).Then(updatedProcedure =>
        {
            ThisProcedure.ParentFolder = newFolder;
            // The row is destroyed once its procedure no longer belongs to the folder being shown.
            // ProjectProcedures itself is not changed here.
            if (ApplicationConfig.ActiveFolder != ThisProcedure.ParentFolder)
                Destroy(gameObject);
        });
    }
}
