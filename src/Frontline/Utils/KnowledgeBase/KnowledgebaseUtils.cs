/*
 * Static entry points for loading knowledge base projects, folders and procedure items, and for
 * attaching custom interactions to a procedure. Single-resource loads are forwarded to
 * FoldersUtils, ItemsUtils or PatternsUtils.RemoteLoadPattern. The combined folder-and-item loads
 * start a coroutine on SELVEVIK.Tools.Functions.instance that starts both loads and checks once
 * per frame until both have finished or one has failed, then reports through the caller's
 * callbacks. The config classes only bundle those arguments for the overloads that accept them.
 * The custom interaction part fills Procedure.customInteractionsData from a cache and then from
 * the network, tracking progress in DoneSettingCustomInteractionData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using uPromise;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using UnityEngine;
using SELVEVIK.Tools;
using BestHTTP;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Procedure;
using SELVEVIK.Lists;
using Object = System.Object;
using File = UnifiedIO.File;
using Path = UnifiedIO.Path;
using Directory = UnifiedIO.Directory;
using static CustomInteractionsNetworkManager;

namespace Frontline.Utils.KnowledgeBase
{
    /// <summary>
    /// Utility class for managing KnowledgeBase.
    /// </summary>
    public static class KnowledgebaseUtils
    {
        /// <summary>
        /// Gets the path where Folders are stored locally.
        /// </summary>
        public static string LocalFoldersPath(string projectIdentifier) => FoldersUtils.LocalFoldersPath(projectIdentifier);

        /// <summary>
        /// Gets the path where procedurre files are stored locally.
        /// </summary>
        public static string LocalItemsPath(string projectIdentifier) => ItemsUtils.LocalItemsPath(projectIdentifier);

        /// <summary>
        /// Loads all projects remotely and invokes the appropriate callback.
        /// </summary>
        public static void LoadAllProjects(System.Action<List<SELVEVIK.Data.Project>> callback, Action finalCallback)
        {
            // The identity selector passes the fetched list straight to callback. finalCallback
            // runs after success or failure, and no failure callback is given, so a failed request
            // is only logged.
            PatternsUtils.RemoteLoadPattern(ProjectNetworkManager.GetAllProjects, (val) => val, callback, finalCallback);
        }

        /// <summary>
        /// Loads all folders locally or remotely and invokes the appropriate callback.
        /// </summary>
        public static void LoadAllFolders(string projectIdentifier, Action<List<SELVEVIK.Data.Folder>> localLoadCallback, Action<List<SELVEVIK.Data.Folder>> remoteLoadCallback, Action finalCallback, Action localFailedCallback = null, Action remoteFailedCallback = null)
        => FoldersUtils.LoadAllFolders(projectIdentifier, localLoadCallback, remoteLoadCallback, finalCallback, localFailedCallback, remoteFailedCallback);

        /// <inheritdoc cref="ItemsUtils.LoadAllItems(string, Action{List{Procedure}}, Action{List{Procedure}}, Action, bool, Action, Action)"/>
        public static void LoadAllItems(string projectIdentifier, Action<List<SELVEVIK.Data.Procedure>> localLoadCallback, Action<List<SELVEVIK.Data.Procedure>> remoteLoadCallback, Action finalCallback, bool loadUnpublished = false, Action localFailedCallback = null, Action remoteFailedCallback = null)
        => ItemsUtils.LoadAllItems(projectIdentifier, localLoadCallback, remoteLoadCallback, finalCallback, loadUnpublished, localFailedCallback, remoteFailedCallback);

        /// <summary>
        /// Argument bundle for LoadAllItemsAndFolders and LoadAllItemsAndFolderRemotely; the
        /// remote-only overload ignores OnLoadedLocally.
        /// </summary>
        public class LoadItemsAndFoldersConfig
        {
            public string ProjectIdentifier;
            public Action<List<Folder>, List<Procedure>> OnLoadedLocally;
            public Action<List<Folder>, List<Procedure>> OnLoadedRemotely;
            public Action OnRemoteLoadFailed;
            public Action onFinal;
            public bool calculateFoldersItemsCount;
            public bool loadUnpublished;
        }

        /// <summary>
        /// Argument bundle for LoadItemsRelatedToModelRemotely; folders and items reach
        /// OnLoadedRemotely together as one named tuple.
        /// </summary>
        public class LoadModelRelatedItemsAndFoldersConfig
        {
            public string ProjectIdentifier;
            public string ModelIdentifier;
            public Action<(List<Folder> folders, List<Procedure> items)> OnLoadedRemotely;
            public Action OnLoadFailed;
            public Action onFinal;
            public bool calculateFoldersItemsCount;
            public bool loadUnpublished;
        }

        /// <summary>
        /// Loads all items and folders locally or remotely and invokes the appropriate callback.
        /// </summary>
        public static void LoadAllItemsAndFolders(LoadItemsAndFoldersConfig config)
        {
            LoadAllItemsAndFolders(config.ProjectIdentifier, config.OnLoadedLocally, config.OnLoadedRemotely, config.OnRemoteLoadFailed, config.onFinal, config.calculateFoldersItemsCount, config.loadUnpublished);
        }

        /// <summary>
        /// Loads all items and folders locally or remotely and invokes the appropriate callback.
        /// </summary>
        public static void LoadAllItemsAndFolders(string projectIdentifier, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedLocally, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedRemotely, Action onRemoteLoadFailed, Action onFinal, bool calculateFoldersItemsCount = false, bool loadUnpublished = false)
        {
            // The work runs as a coroutine on the shared Functions instance, so this returns
            // before anything is loaded and results arrive only through the callbacks.
            SELVEVIK.Tools.Functions.instance.StartCoroutine(loadAllItemsAndFoldersEnumerator(projectIdentifier, onLoadedLocally, onLoadedRemotely, onRemoteLoadFailed, onFinal, calculateFoldersItemsCount, loadUnpublished));
        }

        public static void LoadAllItemsAndFolderRemotely(LoadItemsAndFoldersConfig config)
        {
            LoadAllItemsAndFolderRemotely(config.ProjectIdentifier, config.OnLoadedRemotely, config.OnRemoteLoadFailed, config.onFinal, config.calculateFoldersItemsCount, config.loadUnpublished);
        }

        public static void LoadAllItemsAndFolderRemotely(string projectIdentifier, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedRemotely, Action onRemoteLoadFailed, Action onFinal, bool calculateFoldersItemsCount = false, bool loadUnpublished = false)
        {
            SELVEVIK.Tools.Functions.instance.StartCoroutine(LoadAllItemsAndFoldersRemotelyEnumerator(projectIdentifier, onLoadedRemotely, onRemoteLoadFailed, onFinal, calculateFoldersItemsCount, loadUnpublished));
        }

        public static void LoadItemsRelatedToModelRemotely(LoadModelRelatedItemsAndFoldersConfig config)
        {
            // The positional call passes loadUnpublished before calculateFoldersItemsCount,
            // matching the overload's parameter order rather than the field order.
            LoadItemsRelatedToModelRemotely(config.ProjectIdentifier, config.ModelIdentifier, config.OnLoadedRemotely, config.onFinal, config.loadUnpublished, config.calculateFoldersItemsCount, config.OnLoadFailed);
        }


        public static void LoadItemsRelatedToModelRemotely(string projectIdentifier, string modelIdentifier, Action<(List<Folder> folders, List<Procedure> items)> remoteLoadCallback, Action finalCallback, bool loadUnpublished, bool calculateFoldersItemsCount = false, Action failedCallback = null)
        {
            // The server returns folders and procedures together in one response, which the
            // selector below maps to a tuple. failedCallback, when given, runs if the promise is
            // rejected.
            PatternsUtils.RemoteLoadPattern((() =>
            {
                return UserNetworkManager.GetModelRelatedProceduresAndFolders(projectIdentifier, modelIdentifier, loadUnpublished);
            }), (ModelProceduresAndFolders val) =>
            {

                // InitFoldersCount works on the same lists that are then handed to the callback,
                // before the callback is invoked.
                if (calculateFoldersItemsCount)
                    FoldersUtils.InitFoldersCount(val.folders, val.publishedProcedures);

                // The tuple's items come from the response's publishedProcedures field.
                return (val.folders, val.publishedProcedures);
            }, remoteLoadCallback, finalCallback, failedCallback);
        }

        /// <summary>
        /// Starts the folder and item loads together and reports any locally available lists once.
        /// It then waits until both final callbacks have fired or either remote load has failed,
        /// and reports the outcome.
        /// </summary>
        private static IEnumerator loadAllItemsAndFoldersEnumerator(string projectIdentifier, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedLocally, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedRemotely, Action onRemoteLoadFailed, Action onFinal, bool calculateFoldersItemsCount = false, bool loadUnpublished = false)
        {
            List<SELVEVIK.Data.Folder> folders = null;
            List<SELVEVIK.Data.Procedure> items = null;

            // Each loader's finalCallback adds one, so a value of 2 means both the folder and the
            // item loads have finished.
            int fetched = 0;


            // Set by either remote failure; it ends the wait early even if the other load is still
            // running.
            bool failed = false;

            // Local and remote results write to the same variable, so a remote list that arrives
            // later replaces the local one.
            LoadAllFolders(
               projectIdentifier: projectIdentifier,
               localLoadCallback: (val) => { folders = val; },
               remoteLoadCallback: (val) => { folders = val; },
               finalCallback: () => { fetched++; },
               localFailedCallback: null,
               remoteFailedCallback: () => { failed = true; });

            LoadAllItems(
                projectIdentifier: projectIdentifier,
                localLoadCallback: (val) => { items = val; },
                remoteLoadCallback: (val) => { items = val; },
                finalCallback: () => { fetched++; },
                loadUnpublished: loadUnpublished,
                remoteFailedCallback: () => { failed = true; });

            // This check runs right after both loads were started, so it sees only lists delivered
            // before those calls returned. If neither is set yet, onLoadedLocally is skipped.
            if (items != null || folders != null)
                onLoadedLocally?.Invoke(folders, items);

            // Checks once per frame. Example: folders finish on frame 3 (fetched = 1) and items on
            // frame 5 (fetched = 2), so the loop exits on frame 5; a remote failure on frame 4
            // would end it there instead.
            while (fetched < 2 && !failed)
                yield return null;


            if (failed)
            {
                // On failure onLoadedRemotely and onFinal are both skipped, so any cleanup the
                // caller needs on failure belongs in onRemoteLoadFailed.
                onRemoteLoadFailed?.Invoke();
                yield break;
            }

            // Counts are computed only when both lists exist; onLoadedRemotely can still receive a
            // null list if a loader finished without delivering one.
            if (calculateFoldersItemsCount && items != null && folders != null)
                FoldersUtils.InitFoldersCount(folders, items);

            onLoadedRemotely?.Invoke(folders, items);
            onFinal?.Invoke();
        }

        /// <summary>
        /// Same wait-and-report flow as the enumerator above, but with no local step, so only
        /// remote results ever reach onLoadedRemotely.
        /// </summary>
        private static IEnumerator LoadAllItemsAndFoldersRemotelyEnumerator(string projectIdentifier, Action<List<SELVEVIK.Data.Folder>, List<SELVEVIK.Data.Procedure>> onLoadedRemotely, Action onRemoteLoadFailed, Action onFinal, bool calculateFoldersItemsCount = false, bool loadUnpublished = false)
        {
            List<SELVEVIK.Data.Folder> folders = null;
            List<SELVEVIK.Data.Procedure> items = null;

            int fetched = 0;

            bool failed = false;

            // Both loads are started before the loop below, which then waits for both of their
            // final callbacks.
            FoldersUtils.LoadAllFoldersRemotely(
                projectIdentifier: projectIdentifier,
                (list) => folders = list,
                finalCallback: () => fetched++,
                failedCallback: () => failed = true);

            ItemsUtils.LoadItemsRemotely(
                projectIdentifier: projectIdentifier,
                remoteLoadCallback: (list) => items = list,
                finalCallback: () => fetched++,
                loadUnpublished: loadUnpublished,
                failedCallback: () => failed = true);


            while (fetched < 2 && !failed)
                yield return null;

            if (failed)
            {
                onRemoteLoadFailed?.Invoke();
                yield break;
            }

            if (calculateFoldersItemsCount && items != null && folders != null)
                FoldersUtils.InitFoldersCount(folders, items);

            onLoadedRemotely?.Invoke(folders, items);
            onFinal?.Invoke();
        }

        /// <summary>
        /// Public access to FoldersUtils.InitFoldersCount for folder and item lists loaded
        /// elsewhere.
        /// </summary>
        public static void CalculateFoldersItemsCount(List<Folder> folders, List<Procedure> items)
        {
            FoldersUtils.InitFoldersCount(folders, items);
        }


        #region Custom Interactions

        /// <summary>
        /// Starts true, turns false when GetAnimationBuilderInteractions begins, and is set back to
        /// true at the end of every SetCustomInteractionsData call, whether or not that call
        /// changed anything.
        /// </summary>
        public static bool DoneSettingCustomInteractionData { get; private set; } = true;

        /// <summary>
        /// Returns at once. The flag may turn true again after the cache step, before the network
        /// response arrives, so a true flag does not prove the server data has been applied.
        /// </summary>
        public static void GetAnimationBuilderInteractions(this Procedure activeModel)
        {
            if (activeModel == null)
                return;

            // Cleared only after the null check, so a null activeModel leaves the flag as it was.
            DoneSettingCustomInteractionData = false;

            // The cached list is used only when the procedure has no interactions yet, and only
            // its own entries are taken from it. The network request below runs either way and
            // overwrites the result when it returns.
            if (activeModel.customInteractionsData is null)
            {
                SELVEVIK.FunctionalPatterns.Option
                    .Do<List<CustomInteractionData>>(SELVEVIK.FunctionalPatterns.Option.Select(LocalCache.Load<List<CustomInteractionData>>("customInteractions"),
                        list => list.FindAll(data => data.ProcedureRef == activeModel.ProcedureIdentifier)), SetCustomInteractionsData(activeModel));
            }

            CustomInteractionsNetworkManager.GetAllProcedureInteractions(activeModel.ProcedureIdentifier, activeModel.ProjectRef, (customInteractionsData) =>
            {
                // The server list replaces the whole cached "customInteractions" entry before it
                // is applied to this procedure.
                LocalCache.Save("customInteractions", customInteractionsData);
                SetCustomInteractionsData(customInteractionsData, activeModel);
            });
        }

        /// <summary>
        /// Returns a version of the setter bound to activeModel, in the single-argument form
        /// Option.Do takes as its action.
        /// </summary>
        private static Action<List<CustomInteractionData>> SetCustomInteractionsData(Procedure activeModel)
        {
            return (customInteractionsData) => SetCustomInteractionsData(customInteractionsData, activeModel);
        }

        private static void SetCustomInteractionsData(List<CustomInteractionData> customInteractionsData, Procedure activeModel)
        {
            // A null or empty list leaves the procedure's existing dictionary untouched, but the
            // done flag below is still set.
            if (customInteractionsData is not null && customInteractionsData.Count > 0)
            {
                Dictionary<string, CustomInteractionData> dict = new();

                foreach (var item in customInteractionsData)  // create a dictionary
                {
                    // Entries are keyed by InteractiveStepID, so with duplicate IDs the later
                    // entry wins: two entries for step "A" leave only the second.
                    dict[item.InteractiveStepID] = item;
                }

                // The dictionary is replaced as a whole rather than merged, so steps missing from
                // the new list are no longer present afterwards.
                activeModel.customInteractionsData = dict; // set the new interactions
            }

            DoneSettingCustomInteractionData = true;
        }
        #endregion
    }
}
