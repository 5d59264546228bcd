/*
 * Renders one mobile knowledge-base row as a project, a folder or a procedure. Draw checks Project
 * first, then Folder, and falls back to Procedure. Draw also stores the data, so the click handler
 * wired in InitEvents reports the identifier of whichever kind was drawn through OnItemChosen.
 * Procedure rows additionally show a type label, an unpublished marker and a last-update date
 * parsed from one of two formats.
 */
using System;
using UnityEngine;
using SELVEVIK.Tools;

public class MobileKnowledgeBaseItemViewer: Viewer<KnowledgeBaseItemData, KnowledgeBaseItemEvents>
{
    [SerializeField]
    private TeldazoButton backgroundButton;

    [SerializeField]
    private TeldazoText itemName;

    [SerializeField]
    private TeldazoText itemDetails;

    [SerializeField]
    private TeldazoText dateText;

    [SerializeField]
    private TeldazoIcon itemTypeIcon;

    [SerializeField]
    private GameObject openFolderIcon;

    [SerializeField]
    private GameObject isUnpublishedIndicator;

    private KnowledgeBaseItemData myData;


    public override void Draw(KnowledgeBaseItemData data)
    {
        myData = data;
        // Project wins over Folder, so data carrying both is drawn and clicked as a project.
        if(data.Project != null)
        {
            DrawProject(data);
            return;
        }
        if(data.Folder != null)
        {
            DrawFolder(data);
            return;
        }
        DrawItem(data);
    }

    private void DrawProject(KnowledgeBaseItemData data)
    {
        itemName.text = data.Project.ProjectName;
        isUnpublishedIndicator.gameObject.SetActive(false);
        itemDetails.text = "";
        itemTypeIcon.Icon = AppIcons.Type.Project;
        itemTypeIcon.ApplyStyle();
        dateText.gameObject.SetActive(false);
        openFolderIcon.SetActive(true);
    }
    private void DrawFolder(KnowledgeBaseItemData data)
    {
        itemName.text = data.Folder.FolderName;
        isUnpublishedIndicator.gameObject.SetActive(false);
        // Shows the count followed by "items", e.g. "12 items".
        itemDetails.text = string.Format("{0} items", data.Folder.NumberOfItems);
        itemTypeIcon.Icon = AppIcons.Type.Folder;
        itemTypeIcon.ApplyStyle();
        dateText.gameObject.SetActive(false);
        openFolderIcon.SetActive(true);
    }

    private void DrawItem(KnowledgeBaseItemData data)
    {
        itemName.text = data.Procedure.ProcedureName;
        // Only procedure rows can show the unpublished marker and the date; project and folder
        // rows hide both and show the open-folder icon instead.
        isUnpublishedIndicator.gameObject.SetActive(!data.Procedure.IsPublished);
        itemDetails.text = GetTypeName(data.Procedure.ProcedureType);
        itemTypeIcon.Icon = data.ItemTypeIcon;
        itemTypeIcon.ApplyStyle();
        dateText.gameObject.SetActive(true);
        SetLastUpdateTime(data);
        openFolderIcon.SetActive(false);
    }

    /// <summary>
    /// LastUpdate is first read as milliseconds since the Unix epoch and divided by 1000 into
    /// seconds; e.g. "5000" becomes 5 seconds. If that throws, for example on non-numeric text, a
    /// fixed text format with a GMT offset is tried in the invariant culture. If both fail, the
    /// error is logged and the current UTC date is shown as dd/MM/yyyy.
    /// </summary>
    private void SetLastUpdateTime(KnowledgeBaseItemData data)
    {
        DateTime lastUpdateDateTime = System.DateTime.UtcNow;
        try
        {
            lastUpdateDateTime = Functions.UnixToDateTime(double.Parse(data.Procedure.LastUpdate) / 1000);
        }
        catch
        {

            string format = "ddd MMM dd yyyy HH:mm:ss 'GMT'K '(Coordinated Universal Time)'";
            if (DateTime.TryParseExact(data.Procedure.LastUpdate, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime dateTime))
            {
                lastUpdateDateTime = dateTime;
            }
            else
            {
                Debug.LogError("Failed to parse date: " + data.Procedure.LastUpdate);
            }

        }
        dateText.text = lastUpdateDateTime.ToString("dd/MM/yyyy");
    }

    /// <summary>
    /// Types that are not listed return null, which leaves the details text empty.
    /// </summary>
    private string GetTypeName(ProcedureTypeEnum type)
    {
        switch (type)
        {
            case ProcedureTypeEnum.REGULAR:
                return "Flow";
            case ProcedureTypeEnum.MEDIA:
                return "Media";
            case ProcedureTypeEnum.Fusion:
                return "Digital Twin";
            case ProcedureTypeEnum.SITE_PREP:
                return "Site Prep";
            case ProcedureTypeEnum.LINK:
                return "Link";
            case ProcedureTypeEnum.VirtualClassRoom:
                return "Immersive Space";
        }
        return null;
    }

    protected override void InitEvents()
    {
        // The handler reads myData at click time, so it reflects the latest Draw. The second
        // argument is true only for folders and the third only for projects; procedures pass false
        // for both.
        backgroundButton.clicked += () => 
        {
            if (myData.Project != null)
            {
                events.OnItemChosen?.Invoke(myData.Project.ProjectIdentifier, false,true);
                return;
            }
            if (myData.Folder != null)
            {
                events.OnItemChosen?.Invoke(myData.Folder.FolderIdentifier, true, false);
                return;
            }
            events.OnItemChosen?.Invoke(myData.Procedure.ProcedureIdentifier, false, false);
        };
    }

}
