/*
 * Links RoomChatManager's item events to the app's knowledge-base and favorites controllers. Once
 * RoomChatManager.Instance exists, clicking a chat item opens it as a remote item through
 * KnowledgeBaseItemsController and sets the remote-support-minimized variable from the callback.
 * Requests to add or remove a favorite go to FavoritsAndRecentlyViewdController, keyed by
 * identifier and workspace.
 */
using System.Collections;
using SELVEVIK.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using static SELVEVIK.Tools.Functions;

public class ChatProjectItemsController : FrontlineUIController
{
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportMinimized;
    [SerializeField] private ScriptableEventInvoker<ChatProjectItemData> openChatItemEvent;

    private IEnumerator Start()
    {
        // Yields each frame until the singleton is non-null, then subscribes once.
        yield return new WaitUntil(() => RoomChatManager.Instance);

        RoomChatManager.Instance.OnProjectItemClicked += OpenItem;
        RoomChatManager.Instance.OnAddItemToFavorites += AddItemToFavorites;
        RoomChatManager.Instance.OnRemoveItemFromFavorites += RemoveItemFromFavorites;
    }

    private void OpenItem(ChatProjectItemData itemData)
    {
        OpenItemRegular(itemData);
    }

    private void OpenItemRegular(ChatProjectItemData itemData)
    {
        SceneUIManager.GetController<KnowledgeBaseItemsController>().OpenRemoteItem(
            itemData.Identifier, itemData.Workspace,
            _ => { isRemoteSupportMinimized.Value = true; });
    }

    private void OpenItemHololens(ChatProjectItemData itemData)
    {
        SingletonMonoBehavior<ProcedureHelper>.Instance.GetAndOpenProcedureByIdAndDomain(itemData.Identifier, itemData.Workspace, null);
    }

    private void AddItemToFavorites(ChatProjectItemData itemData)
    {
        AddItemToFavoritesRegular(itemData);
    }

    private void AddItemToFavoritesRegular(ChatProjectItemData itemData)
    {
        // Rebuilds a Procedure from the row fields, since AddFavorite takes a Procedure.
        var procedure = new Procedure
        {
            ProcedureIdentifier = itemData.Identifier,
            ProjectRef = itemData.ProjectRef,
            ProcedureName = itemData.Name,
            ProcedureType = itemData.ItemType.GetValueOrDefault()
        };
        GetController<FavoritsAndRecentlyViewdController>().AddFavorite(procedure, itemData.Workspace, itemData.ProjectName, itemData.ProjectRef);
    }

    private void AddItemToFavoritesHololens(ChatProjectItemData itemData)
    {
        
    }

    private void RemoveItemFromFavorites(ChatProjectItemData itemData)
    {
        RemoveItemFromFavoritesRegular(itemData);
    }
    private void RemoveItemFromFavoritesRegular(ChatProjectItemData itemData)
    {
        // Removal needs only the identifier and workspace.
        GetController<FavoritsAndRecentlyViewdController>().RemoveFavorite(itemData.Identifier, itemData.Workspace);
    }

    private void RemoveItemFromFavoritesHololens(ChatProjectItemData itemData)
    {
        
    }
    
}
