/*
 * Builds the rows of a workspace tree that mixes projects and digital twins, and draws one row.
 * Two data classes wrap a project record or a digital twin record behind one abstract shape, while
 * callers set the tree fields such as collapse state, indent and identifier. Draw reads only that
 * abstract shape, choosing text style and icon by IsProject and showing a badge by IsMirrored.
 */
using TMPro;
using UnityEngine;

namespace SELVEVIK.Modules.ImmersiveRoom.Digital_Twins_Panel
{
    /// <summary>
    /// Shared row data for the tree; Identifier is the key that child rows use to name their
    /// parent.
    /// </summary>
    public abstract class WorkspaceListItemData : ICollapsable
    {
        public abstract string Name { get; }
        public abstract string ThumbnailUrl { get; }
        public abstract bool IsProject { get; }
        public abstract bool IsMirrored { get; }
        
        public bool CanCollapsed { get; set; }
        public bool IsCollapsed { get; set; }
        public int Indent { get; set; }
        public bool UseIndentation { get; set; }
        public string Identifier { get; set; }
    }

    public class WorkspaceDigitalTwinData : WorkspaceListItemData
    {
        /// <summary>
        /// Must be assigned before the row is drawn, because Name, ThumbnailUrl and IsMirrored read
        /// it directly.
        /// </summary>
        public Data.Procedures.KnowledgeBaseItemShortData DigitalTwin;

        public override string Name => DigitalTwin.ItemName;

        public override string ThumbnailUrl => DigitalTwin.ThumbnailUrl;
        
        /// <summary>
        /// A twin row is drawn with SlimBody text and the thumbnail icon.
        /// </summary>
        public override bool IsProject => false;
        public override bool IsMirrored => DigitalTwin.IsMirrored;
    }

    public class WorkspaceProjectData : WorkspaceListItemData
    {
        /// <summary>
        /// Must be assigned before drawing, as with DigitalTwin.
        /// </summary>
        public Data.KnowledgeBase.ProjectShortData Project;

        public override string Name => Project.ProjectName;

        public override string ThumbnailUrl => Project.ThumbnailUrl;
        
        public override bool IsProject => true;
        /// <summary>
        /// A project row never shows the mirrored badge.
        /// </summary>
        public override bool IsMirrored => false;
    }

    public class WorkspaceItemViewer : Viewer<WorkspaceListItemData, NoEvents>
    {
        [SerializeField] private FrontlineText itemName;
        [SerializeField] private FrontlineIcon itemIcon;
        [SerializeField] private FrontlineIcon isMirroredIcon;

        public override void Draw(WorkspaceListItemData data)
        {
            itemName.text = data.Name;
            itemName.Style = data.IsProject ? TextStyles.Type.Accent3 : TextStyles.Type.SlimBody;
            itemName.ApplyStyle();
            itemIcon.Icon = data.IsProject ? AppIcons.Type.Folder : AppIcons.Type.thumbnail;
            itemIcon.ApplyStyle();
            
            // The mirrored badge shows only on a mirrored item.
            isMirroredIcon.gameObject.SetActive(data.IsMirrored);
            // The Folder choice only applies while the badge is hidden.
            isMirroredIcon.Icon = data.IsMirrored ? AppIcons.Type.restore_site_icon : AppIcons.Type.Folder;
            isMirroredIcon.ApplyStyle();
        }

        /// <summary>
        /// The viewer raises no events, matching its NoEvents type argument.
        /// </summary>
        protected override void InitEvents() { }
    }
}
