/*
 * Loads a project's procedure list from a per-user local cache and from the network, in the same
 * way as the folder loader but with a flag for unpublished procedures.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using static Frontline.Utils.KnowledgeBase.PatternsUtils;

namespace Frontline.Utils.KnowledgeBase
{
    internal static class ItemsUtils
    {
        /// <summary>
        /// The key joins the project identifier, the active user id and a fixed suffix, so each
        /// user and project keeps its own cached list.
        /// </summary>
        internal static string LocalItemsPath(string projectIdentifier)
            => projectIdentifier + ApplicationConfig.ActiveUser.id + "Procedures";

        /// <summary>
        /// The cached copy is requested before the network copy. loadUnpublished, finalCallback and
        /// remoteFailedCallback affect only the remote load.
        /// </summary>
        internal static void LoadAllItems(
            string projectIdentifier,
            System.Action<List<Procedure>> localLoadCallback,
            System.Action<List<Procedure>> remoteLoadCallback,
            System.Action finalCallback,
            bool loadUnpublished = false,
            System.Action localFailedCallback = null,
            System.Action remoteFailedCallback = null)
        {
            LoadItemsLocally(projectIdentifier, localLoadCallback, localFailedCallback);
            LoadItemsRemotely(projectIdentifier, remoteLoadCallback, finalCallback, loadUnpublished, remoteFailedCallback);
        }

        internal static void LoadItemsRemotely(
            string projectIdentifier,
            System.Action<List<Procedure>> remoteLoadCallback,
            System.Action finalCallback,
            bool loadUnpublished,
            System.Action failedCallback = null)
        {
            // The second argument is passed as null, and the typed result goes through unchanged.
            RemoteLoadPattern(
                () => UserNetworkManager.GetAllProcedures(projectIdentifier, null, loadUnpublished),
                (val) => val,
                remoteLoadCallback,
                finalCallback,
                failedCallback);
        }

        internal static void LoadItemsLocally(
            string projectIdentifier,
            System.Action<List<Procedure>> localLoadCallback,
            System.Action failedCallback = null)
        {
            LoadLocallyPattern(
                () => ItemsUtils.LocalItemsPath(projectIdentifier),
                (json) => JsonConvert.DeserializeObject<List<Procedure>>(json),
                localLoadCallback,
                failedCallback);
        }
    }
}
