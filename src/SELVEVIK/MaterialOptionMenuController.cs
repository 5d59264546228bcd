/*
 * Keeps one fixed set of material context-menu items and opens it when
 * openMaterialContextMenuEvent is raised. Awake builds the items and then subscribes. Each item's
 * Text, IsVisible and Callback are closures over the uiMaterialData field, so they read whichever
 * material the latest open stored, not the one present when the items were built. Each callback
 * raises a scriptable event carrying the material's Guid.
 */
namespace SELVEVIK
{
    using System;
    using System.Collections.Generic;
    using Data.MaterialEditor;
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Variables;
    using Modules.MaterialEditor;
    using UnityEngine;

    public class MaterialOptionMenuController : MonoBehaviour
    {
        #region Variables and properties

        [SerializeField]
        private ScriptableVariable<Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary = default;

        [SerializeField]
        private ScriptableEventInvoker<string> deleteMaterialEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<string> duplicateMaterialEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData> selectionMaterialResetOverrideEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<string> shareInWorkSpaceEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<string> requestMaterialThumbnailsLocation = default;

        [SerializeField]
        private ScriptableEventListener<LocalUIMaterialData, RectTransform> openMaterialContextMenuEvent = default;

        /// <summary>
        /// Built once and reused for every material. Only their evaluation changes between opens.
        /// </summary>
        private ContextMenuItemData[] contextMenuItems;
        private LocalUIMaterialData uiMaterialData = default;
        #endregion

        #region Unity methods

        private void InitContextMenuItems()
        {
            // Visibility by flags: Duplicate and Share need an editable, non-workspace material,
            // Import to local needs a library or workspace material, and Delete needs an editable
            // one. Example: an editable workspace material shows Import to local and Delete.
            contextMenuItems = new[]
            {
                new ContextMenuItemData
                {
                    Text = () => "Duplicate",
                    IsVisible = () => !uiMaterialData.isWorkspace && uiMaterialData.isEditable,
                    Callback = () =>
                    {
                        duplicateMaterialEvent.Invoke(uiMaterialData.Guid);
                    }
                },
                new ContextMenuItemData
                {
                    Text = () => "Import to local",
                    IsVisible = () => uiMaterialData.isLibraryMaterial || uiMaterialData.isWorkspace,
                    Callback = () =>
                    {
                        // Raises the same duplicate event as Duplicate. The two items differ only
                        // in when they are visible.
                        duplicateMaterialEvent.Invoke(uiMaterialData.Guid);
                    }
                },
                new ContextMenuItemData
                {
                    Text = () => "Share in workspace",
                    IsVisible = () => !uiMaterialData.isWorkspace && uiMaterialData.isEditable,
                    Callback = () =>
                    {
                        shareInWorkSpaceEvent.Invoke(uiMaterialData.Guid);
                    }
                },
                new ContextMenuItemData
                {
                    Text = () => "Delete",
                    IsVisible = () => uiMaterialData.isEditable,
                    Callback = () =>
                    {
                        deleteMaterialEvent.Invoke(uiMaterialData.Guid);
                    }
                    ,ContentColor = ContentColor.Danger
                }
            };
        }
        private void Awake()
        {
            // The items must exist before the handler can run, so they are built before
            // subscribing.
            InitContextMenuItems();
            openMaterialContextMenuEvent += OpenMoreOptionsPanel;
        }

        private void OnDestroy()
        {
            openMaterialContextMenuEvent -= OpenMoreOptionsPanel;
        }

        private void OpenMoreOptionsPanel(LocalUIMaterialData categoryData, RectTransform clickedUiElement)
        {
            // The field is overwritten even with null, and in that case the menu is not opened.
            uiMaterialData = categoryData;
            if(uiMaterialData == null)
            {
                return;
            }
            // Passes the shared items array, anchored on the element that was clicked.
            ContextMenu.FrontlineContextMenuManager.OpenContextMenu(null, false, clickedUiElement, false, contextMenuItems);
        }
        private bool IsSelectionMaterialOverriden(LocalUIMaterialData data)
        {
            // True only for selection materials whose material is a key in the shared material
            // dictionary.
            return data.isSelection && materialToMaterialDataDictionary.Value.ContainsKey(data.material);
        }

        private void ScrollToSelectedMaterial(LocalUIMaterialData data)
        {
            // The indexer throws KeyNotFoundException when the material is absent, so this needs
            // IsSelectionMaterialOverriden to be true for the same data first.
            var localMaterialData = materialToMaterialDataDictionary.Value[data.material];

            // Workspace references scroll to the referenced workspace material's ID. All other
            // materials scroll to their own Guid.
            if (MaterialEditorUtilities.IsWorkspaceMaterialReference(localMaterialData))
            {
                requestMaterialThumbnailsLocation.Invoke(((LocalWorkspaceMaterialData)localMaterialData).workspaceMaterialID);
            }
            else
            {
                requestMaterialThumbnailsLocation.Invoke(localMaterialData.Guid);
            }
        }
        #endregion
    }
}
