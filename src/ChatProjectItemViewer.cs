/*
 * Defines the row data for the chat knowledge-base list and the viewer that draws one row.
 * ChatProjectItemData holds JSON-mapped identity fields plus non-serialized tree state such as
 * collapse, indent and the folder flag. One static SelectedItem, shared by all rows, decides which
 * row counts as selected. The viewer shows the name, a type icon or folder icon, and a tooltip on
 * its parent button, and it shows a send button only on the selected row. Clicking send clears the
 * selection, redraws the row and raises OnSendClicked.
 */
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SELVEVIK.Tools.Functions;

[System.Serializable]
public class ChatProjectItemData : ICollapsable
{
    /// <summary>
    /// Serialized under the JSON name ProcedureIdentifier. ChatProjectList finds rows by this
    /// value.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("ProcedureIdentifier")] public string Identifier { get; set; }
    [Newtonsoft.Json.JsonProperty("ProcedureName")] public string Name;
    public string ProjectRef;
    public string ProjectName;
    public string Workspace;
    public ProcedureTypeEnum? ItemType;
    [Newtonsoft.Json.JsonIgnore] public bool CanCollapsed { get; set; }
    [Newtonsoft.Json.JsonIgnore] public bool IsCollapsed { get; set; }
    [Newtonsoft.Json.JsonIgnore] public int Indent { get; set; }
    [Newtonsoft.Json.JsonIgnore] public bool UseIndentation { get; set; }
    [Newtonsoft.Json.JsonIgnore] public bool IsFolder;
    /// <summary>
    /// Compares by reference with the static SelectedItem, so a different instance with the same
    /// Identifier does not count as selected.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore] public bool IsSelected => SelectedItem == this;
    /// <summary>
    /// Static, so one selection is shared by every row of every list. Setting it to null deselects
    /// them all.
    /// </summary>
    public static ChatProjectItemData SelectedItem;
}

public class ChatProjectItemEvents
{
    public System.Action OnSendClicked;
}

public class ChatProjectItemViewer : Viewer<ChatProjectItemData, ChatProjectItemEvents>
{
    [SerializeField] private FrontlineText nameText;
    [SerializeField] private FrontlineIcon itemIcon;
    [SerializeField] private FrontlineButton sendButton;
    
    private FrontlineButton backgroundButton;
    private ChatProjectItemData myData;

    private void Start()
    {
        // Taken from the parents and null if none is found. Draw and Update then skip the tooltip
        // and highlight. A Draw that runs before Start also skips the tooltip.
        backgroundButton = GetComponentInParent<FrontlineButton>();
    }

    public override void Draw(ChatProjectItemData data)
    {
        myData = data;

        nameText.text = data.Name;
        itemIcon.gameObject.SetActive(data.ItemType != null);

        if (backgroundButton)
        {
            backgroundButton.SetTooltip(data.Name, false, 1f, ToolTipData.Direction.Bottom);
        }
        
        // A typed item gets its type icon. Without a type, the icon is shown only for folders,
        // using the folder icon.
        if (data.ItemType != null)
        {
            itemIcon.gameObject.SetActive(true);
            itemIcon.Icon = GetTypeIcon(data.ItemType.Value);
            itemIcon.ApplyStyle();
        }
        else
        {
            itemIcon.gameObject.SetActive(data.IsFolder);
            itemIcon.Icon = AppIcons.Type.Folder;
            itemIcon.ApplyStyle();
        }
        
        sendButton.gameObject.SetActive(data.IsSelected);
    }

    protected override void InitEvents()
    {
        sendButton.clicked += () =>
        {
            // The selection is cleared before the redraw so the redrawn row hides its send button.
            ChatProjectItemData.SelectedItem = null;
            Draw(myData);
            events.OnSendClicked?.Invoke();
        };
    }

    private void Update()
    {
        if (backgroundButton == null) return;
        
        // The selected colour is reapplied every frame while this row's data is the selected one.
        if (myData.IsSelected)
        {
            backgroundButton.targetGraphic.color = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.HighlightItemsBackground).Selected.Color;
        }
    }
}
