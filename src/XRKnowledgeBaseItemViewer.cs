/*
 * Drives one list entry in a knowledge base view, shown either as a procedure with a cover
 * thumbnail or as a folder with a folder icon. DrawItem and DrawFolder set the title, the visible
 * graphic, the row height and the cover URL that the item later matches against. Image loads are
 * announced through one static event shared by every instance, so each item checks each broadcast
 * and applies only a texture whose file name matches its own cover URL. Clicks on the open button
 * are forwarded through OnItemClicked.
 */
using System;
using System.IO;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class XRKnowledgeBaseItemViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private FrontlineText titleText;
    [SerializeField] private FrontlineIcon icon;
    [SerializeField] private FrontlineButton openButton;
    [SerializeField] private RawImage image;

    
    private LayoutElement layoutElement;
    
    /// <summary>
    /// File path or URL of the cover thumbnail; it is empty for folders, and only its file name
    /// part is compared with loaded image names.
    /// </summary>
    private string coverImageUrl;
    /// <summary>
    /// Remembered from the last DrawItem so DrawDefaultThumbnail can choose a matching icon later.
    /// </summary>
    private ProcedureTypeEnum procedureType;
    
    #region Events

    
    /// <summary>
    /// Static, so one InvokeOnImageLoaded call reaches every live item that has passed Awake.
    /// </summary>
    private static event Action<string, Texture2D> ImageLoadedEvent;
    
    public event Action OnItemClicked;

    #endregion
    
    
    
    private void Awake()
    {
        // The LayoutElement is optional; without it the row height is left alone.
        TryGetComponent(out layoutElement);
        
        openButton.clicked += ItemClicked;
        ImageLoadedEvent += OnImageLoaded;
    }

    
    
    private void ItemClicked()
    {
        OnItemClicked?.Invoke();
    }

    private void OnDestroy()
    {
        // Unsubscribing matters because the event is static and would otherwise keep calling
        // destroyed items.
        ImageLoadedEvent -= OnImageLoaded;
    }
    
    public void DrawItem(Procedure procedure)
    {
        titleText.text = procedure.ProcedureName;
        icon.gameObject.SetActive(false);
        image.gameObject.SetActive(true);

        // When the procedure has a media file, its thumbnail address wins over coverImg.
        coverImageUrl = procedure.MediaProcedureFile == null ? procedure.coverImg : procedure.MediaProcedureFile.ThumbnailFileAddress;

        procedureType = procedure.ProcedureType;

        if (layoutElement)
        {
            // Procedure rows are taller than folder rows, which use 80.
            layoutElement.preferredHeight = 200;
        }
    }

    public void DrawFolder(Folder folder)
    {
        titleText.text = folder.FolderName;
        icon.gameObject.SetActive(true);
        icon.Icon = AppIcons.Type.Folder;
        icon.ApplyStyle();
        image.gameObject.SetActive(false);
        
        // An empty URL makes OnImageLoaded return early, so broadcasts never put a thumbnail on a
        // folder.
        coverImageUrl = "";
        
        if (layoutElement)
        {
            layoutElement.preferredHeight = 80;
        }
    }

    /// <summary>
    /// Plain assignment replaces every existing subscriber instead of adding one.
    /// </summary>
    public void SetOnOpenButtonClicked(Action action)
    {
        OnItemClicked = action;
    }

    public void DrawDefaultThumbnail()
    {
        icon.gameObject.SetActive(true);
        image.gameObject.SetActive(false);

        // Uses the type saved by the last DrawItem; Document and any unlisted type share the
        // Procedure icon.
        icon.Icon = procedureType switch
        {
            ProcedureTypeEnum.BuildingBlocks => AppIcons.Type.KnowledgeBase_BuildingBlock,
            ProcedureTypeEnum.ScriptableProcedure => AppIcons.Type.I_KB_ScriptableProcedure,
            ProcedureTypeEnum.Document => AppIcons.Type.Procedure,
            _ => AppIcons.Type.Procedure
        };

        icon.ApplyStyle();
    }
    
    public void DrawThumbnail(Texture2D texture)
    {
        icon.gameObject.SetActive(false);
        image.gameObject.SetActive(true);
        image.texture = texture;
    }

    #region Events Handle
    private void OnImageLoaded(string fileName, Texture2D texture)
    {
        if (string.IsNullOrEmpty(coverImageUrl))
        {
            return;
        }
        
        // Only the file name is compared: a cover URL of "covers/pump.png" matches a broadcast for
        // "pump.png".
        if (Path.GetFileName(coverImageUrl) == fileName)
        {
            DrawThumbnail(texture);
        }
    }

    /// <summary>
    /// Any code can call this once a texture is ready, and every item whose cover file name matches
    /// will show it.
    /// </summary>
    public static void InvokeOnImageLoaded(string fileName, Texture2D texture)
    {
        ImageLoadedEvent?.Invoke(fileName, texture);
    }
    
    #endregion Events Handle
}
