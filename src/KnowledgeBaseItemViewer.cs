/*
 * Renders one knowledge base card for a project, a folder or a procedure, picking the branch by
 * which data reference is set: project first, then folder, otherwise procedure. Each branch fills
 * the name and tooltip and either the description or the modification date, then shows a loaded
 * cover image or falls back to a large type icon. Clicks pass the item's identifier up through
 * OnItemChosen, and a right-click on a procedure raises OnContextMenu. Hover scales the background
 * and toggles a shadow, while a coroutine started by each click keeps the card disabled for as
 * long as the IsLoading callback reports the item busy.
 */
using System;
using System.Collections;
using System.Globalization;
using DG.Tweening;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Used for both folders, projects or procedures
/// </summary>
public class KnowledgeBaseItemViewer : Viewer<KnowledgeBaseItemData, KnowledgeBaseItemEvents>, IPointerUpHandler,
    IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private FrontlineButton backgroundButton;
    [SerializeField] private FrontlineImage backgroundButtonImage;
    [SerializeField] private FrontlineText itemName;
    [SerializeField] private FrontlineText itemDescription;
    [SerializeField] private GameObject lastModificationTimeHolder;
    [SerializeField] private FrontlineText lastModificationTime;
    [SerializeField] private GameObject itemTypeIconHolder;
    [SerializeField] private FrontlineIcon itemTypeIcon;
    [SerializeField] private FrontlineCustomImage backgroundImage;
    [SerializeField] private FrontlineIcon backgroundImageIcon;
    [SerializeField] private GameObject loadingPanel;
    [SerializeField] private GameObject isUnpublishedIndicator;
    
    /// <summary>
    /// Multiplying white by zero gives (0,0,0,0), so the cleared background image is fully
    /// transparent rather than tinted.
    /// </summary>
    private static readonly Color transparentColor = 0 * Color.white;
    /// <summary>
    /// Copied from the data on each Draw; DrawLoading calls it with myData every frame after a
    /// click.
    /// </summary>
    private Func<KnowledgeBaseItemData, bool> isLoading;
    /// <summary>
    /// Assigned in Draw before any Draw* branch runs, because ShowItemWithoutBackground reads the
    /// icon type from this field rather than from an argument.
    /// </summary>
    private KnowledgeBaseItemData myData;
    private bool isFavorite;
    private FrontlineImage lastModificationBackground;
    private FrontlineImage itemTypeIconBackground;
    /// <summary>
    /// Kept so a later OnPointerEnter can show it, and so SetTooltip can refresh it while hovered.
    /// </summary>
    private string tooltip;
    private const float secondsBeforeTooltip = 0.75f;
    private bool isHovered;

    /// <summary>
    /// Caches the backgrounds of the date and type-icon holders, which the hover handlers recolor,
    /// so the hover handlers depend on Start having run. The click handler added here is in
    /// addition to the one added in InitEvents.
    /// </summary>
    private void Start()
    {
        itemName.maxVisibleLines = 2;
        
        lastModificationBackground = lastModificationTimeHolder.GetComponent<FrontlineImage>();
        lastModificationBackground.enableBorder = false;

        itemTypeIconBackground = itemTypeIconHolder.GetComponent<FrontlineImage>();
        itemTypeIconBackground.enableBorder = false;

        backgroundButton.clicked += () => StartCoroutine(DrawLoading());
    }

    public override void Draw(KnowledgeBaseItemData data)
    {
        // Resets the button and loading panel so a redraw starts from an enabled, idle card
        // whatever state DrawLoading left it in.
        backgroundButton.interactable = true;
        loadingPanel.SetActive(false);
        
        isUnpublishedIndicator.gameObject.SetActive(false);
        isLoading = data.IsLoading;
        myData = data;
        
        // Data with both a project and a folder is drawn as a project, because this check comes
        // first.
        isProject = data.Project != null;
        
        if (isProject)
        {
            DrawProject(data);
            
            return;
        }

        if (data.Folder != null)
        {
            DrawFolder(data);
            
            return;
        }

        DrawProcedure(data);
    }

    private void DrawProject(KnowledgeBaseItemData data)
    {
        Project project = data.Project;
        SetTooltip(project.ProjectName);
        // Set before ShowItemWithoutBackground can run, since that reads the icon through myData,
        // which is the same object as data here.
        data.ItemTypeIcon = AppIcons.Type.Project;

        itemName.text = project.ProjectName;
        itemDescription.text = "";

        lastModificationTimeHolder.SetActive(false);
        itemTypeIconHolder.SetActive(false);
        itemDescription.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(project.ProjectCoverImageThumb))
        {
            ShowItemWithoutBackground();
            return;
        }

        // On success the loader's returned path is written back to ProjectCoverImageThumb, so the
        // next Draw of the same data requests that path.
        GetBackground(project.ProjectCoverImageThumb, url => data.Project.ProjectCoverImageThumb = url);
    }

    private void DrawProcedure(KnowledgeBaseItemData data)
    {
        Procedure procedure = data.Procedure;
        
        isUnpublishedIndicator.gameObject.SetActive(!procedure.IsPublished);
        SetTooltip(procedure.ProcedureName);
        
        // The explicit cover image takes precedence; the media thumbnail is used only when
        // coverImg is empty and a media file with a thumbnail address exists.
        string path = "";
        if (!string.IsNullOrEmpty(procedure.coverImg))
        {
            path = procedure.coverImg;
        }
        else if(procedure.MediaProcedureFile != null && !string.IsNullOrEmpty(procedure.MediaProcedureFile.ThumbnailFileAddress))
        {
            path = procedure.MediaProcedureFile.ThumbnailFileAddress;
        }

        if (!string.IsNullOrEmpty(path))
        {
            // The callback writes the returned path into coverImg, so later draws of this data
            // take the first branch with it. The small type holder shown below is hidden again by
            // ShowItemWithoutBackground if the load fails.
            GetBackground(path, url => data.Procedure.coverImg = url);
            
            backgroundImageIcon.gameObject.SetActive(false);
            itemTypeIconHolder.SetActive(true);
            itemTypeIcon.Icon = data.ItemTypeIcon;
            itemTypeIcon.sprite = UIThemeManager.GetIcon(data.ItemTypeIcon);
        }
        else
        {
            ShowItemWithoutBackground();
        }

        itemName.text = procedure.ProcedureName;
        
        itemDescription.gameObject.SetActive(false);
        lastModificationTimeHolder.SetActive(true);
        try
        {
            
            // LastUpdate is read as Unix milliseconds and divided down to seconds, e.g.
            // "1700000000000" becomes 1700000000.0 before conversion. Any parse or conversion
            // exception falls through to the date-string attempt in the catch.
            DateTime lastUpdatedDateTime = Functions.UnixToDateTime(double.Parse(procedure.LastUpdate)/1000);
            lastModificationTime.text = lastUpdatedDateTime.ToString("dd/MM/yyyy");
        }
        catch
        {
            //when editing a procedure locally, it is returned as date not timespan
            string format = "ddd MMM dd yyyy HH:mm:ss 'GMT'K '(Coordinated Universal Time)'";
            // The exact format expects weekday, month abbreviation, day, year, time, a literal GMT
            // with offset and the trailing "(Coordinated Universal Time)" text; the invariant
            // culture makes the English names match.
            if (DateTime.TryParseExact(procedure.LastUpdate, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate))
            {
                lastModificationTime.text = parsedDate.ToString("dd/MM/yyyy");
            }
            else
            {
                Debug.LogError($"Failed to parse 'procedure.LastUpdate' as either a Unix timestamp or a date string: {procedure.LastUpdate}");
                // Both parses failed, so the date text is blanked rather than left with a previous
                // item's value.
                lastModificationTime.text = "";
            }
        }

    
        // Procedures keep the favorite flag from their data; folders and this card's other
        // branches do not.
        isFavorite = data.IsFavorite;
    }

    private void DrawFolder(KnowledgeBaseItemData data)
    {
        Folder folder = data.Folder;
        
        SetTooltip(folder.FolderName);

        // myData and data are the same object here, so this sets the icon that
        // ShowItemWithoutBackground reads next.
        myData.ItemTypeIcon = AppIcons.Type.Folder;
        
        ShowItemWithoutBackground();
        
        itemDescription.gameObject.SetActive(true);
        lastModificationTimeHolder.SetActive(false);

        itemDescription.text = $"{folder.NumberOfItems} items";
        itemDescription.gameObject.SetActive(true);
        
        itemName.text = folder.FolderName;

        isFavorite = false;
    }

    private bool isProject;
    /// <summary>
    /// When the pointer is already over the card, the new text is shown at once instead of waiting
    /// for another pointer enter.
    /// </summary>
    private void SetTooltip(string text)
    {
        tooltip = text;
        if (isHovered)
        {
            FrontlineToolTipManager.Show(tooltip, GetComponent<RectTransform>(), secondsBeforeTooltip);
        }
    }
    /// <summary>
    /// Loads through Functions.LoadImageFromUrl with two callbacks: on success it shows the texture
    /// at full white, hides the fallback icon and reports the returned path through changeLocalUrl;
    /// on failure ShowItemWithoutBackground is used.
    /// </summary>
    private void GetBackground(string dataBackgroundImageUrl, Action<string> changeLocalUrl)
    {
        Functions.LoadImageFromUrl(dataBackgroundImageUrl, result =>
        {
            var (tex, path) = result;
            
            backgroundImage.sprite = tex;
            backgroundImage.color = Color.white;
            backgroundImageIcon.gameObject.SetActive(false);

            changeLocalUrl?.Invoke(path);
        },
        ShowItemWithoutBackground, 512, true); 
    }

    /// <summary>
    /// Fallback look: hides the small type holder, clears the background sprite and makes it
    /// transparent, and shows the large icon for myData.ItemTypeIcon in its place.
    /// </summary>
    private void ShowItemWithoutBackground()
    {
        itemTypeIconHolder.SetActive(false);
        
        backgroundImageIcon.gameObject.SetActive(true);
        backgroundImage.sprite = null;
        backgroundImage.color = transparentColor;
        
        backgroundImageIcon.Icon = myData.ItemTypeIcon;
        backgroundImageIcon.sprite = UIThemeManager.GetIcon(myData.ItemTypeIcon);
    }


    /// <summary>
    /// Loads a Texture2D stored with ES3 using the same string as both key and file path, shows it
    /// as the background and hides the fallback icon; returns false when the file is missing or
    /// loading throws, logging the exception as a warning.
    /// </summary>
    private bool TryGetBackgroundLocally(string localBackgroundImageUrl)
    {
        if (ES3.FileExists(localBackgroundImageUrl))
        {
            try
            {
                var backgroundImageTexture = ES3.Load<Texture2D>(localBackgroundImageUrl, localBackgroundImageUrl);
                var backgroundImageSprite = backgroundImageTexture.ToSprite();

                backgroundImage.sprite = backgroundImageSprite;
                backgroundImage.color = Color.white;
                
                backgroundImageIcon.gameObject.SetActive(false);

                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }

        return false;
    }

    /// <summary>
    /// Forwards clicks as OnItemChosen(identifier, isFolder, isProject); a card that has not been
    /// drawn yet has a null myData and sends nothing.
    /// </summary>
    protected override void InitEvents()
    {
        backgroundButton.clicked += () => 
        {
            if (myData == null) return;

            if (myData.Project != null)
            {
                events.OnItemChosen?.Invoke(myData.Project.ProjectIdentifier, false, true);
            }
            if (myData.Folder != null)
            {
                events.OnItemChosen?.Invoke(myData.Folder.FolderIdentifier, true, false);
                
                return;
            }

            if (myData.Procedure != null)
            {
                events.OnItemChosen?.Invoke(myData.Procedure.ProcedureIdentifier, false, false);
            }
        };
    }

    /// <summary>
    /// Projects and folders return at once; for other items only the right mouse button raises
    /// OnContextMenu.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if(myData != null)
        {
            if(myData.Project != null || myData.Folder != null)
            {
                return;
            }
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Builds and wires an events object when none exists yet, so the context menu invoke
            // below has an object to read from.
            if (this.events == null)
            {
                this.events = new KnowledgeBaseItemEvents();
                this.InitEvents();
            }

            var isFolder = myData.Folder != null;
            this.events.OnContextMenu?.Invoke(isFolder ? myData.Folder.FolderIdentifier : myData.Procedure.ProcedureIdentifier);
        }
    }

    /// <summary>
    /// Matches the date and type-icon holder backgrounds to the button's current graphic color,
    /// grows the background image to 110% over 0.25 s with DOTween and turns the shadow on; the
    /// tooltip is requested with the 0.75 s delay.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovered = true;
        FrontlineToolTipManager.Show(tooltip, GetComponent<RectTransform>(), secondsBeforeTooltip);
        var diff = lastModificationBackground.color - backgroundButton.targetGraphic.color;
        lastModificationBackground.color = backgroundButton.targetGraphic.color;
        itemTypeIconBackground.color = backgroundButton.targetGraphic.color;

        backgroundImage.transform.DOScale(1.1f,.25f);
        backgroundButtonImage.enableShadow = true;
        
    }

    /// <summary>
    /// Undoes the hover look: holder colors follow the button again, the image scales back to 100%
    /// over 0.25 s and the shadow is turned off.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
        
        lastModificationBackground.color = backgroundButton.targetGraphic.color;
        itemTypeIconBackground.color = backgroundButton.targetGraphic.color;
        
        backgroundImage.transform.DOScale(1.0f,.25f);
        
        backgroundButtonImage.enableShadow = false;

    }

    /// <summary>
    /// While isLoading(myData) is true it keeps the button disabled and the loading panel visible,
    /// checking again each frame; once it is false the card returns to normal. With no callback it
    /// exits without touching the UI.
    /// </summary>
    private IEnumerator DrawLoading()
    {
        if (isLoading == null)
        {
            yield break;
        }
        while (isLoading(myData))
        {
            backgroundButton.interactable = false;
            loadingPanel.SetActive(true);
            yield return null;
        }
        backgroundButton.interactable = true;
        loadingPanel.SetActive(false);
    }
}
