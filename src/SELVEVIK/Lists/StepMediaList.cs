/*
 * Manages the media rows of a procedure step. PopulateMediaList rebuilds the rows from saved
 * FileSchemas. SelectNewMediaItem opens a file picker and creates and uploads one row per chosen
 * file, and RemoveMediaItem deletes a row by index. GetStepMediaList returns the schemas in
 * on-screen sibling order and renumbers each row's ListId to match. OnListChanged fires after
 * adds, removals and delayed reorders, and undo history points are recorded when a RedoUndoManager
 * exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.NetworkManager;
using SFB;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.Lists
{
    public class StepMediaList : MonoBehaviour
    {
        public GameObject prefab;
        public Transform ListHolder;

        public List<StepMediaItem> AllMediaItems;
        public UnityEvent OnListChanged;
        public UnityEvent OnItemRemoved;

        public void RemoveMediaItem(int id)
        {
            // id must be a valid index. RemoveAt shifts the later rows down by one, but their
            // ListId values stay the same until GetStepMediaList renumbers them.
            Destroy(AllMediaItems[id].gameObject);
            AllMediaItems.RemoveAt(id);
            OnListChanged.Invoke();

            if (RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Media File Removed");
            }

            OnItemRemoved.Invoke();
        }

        /// <summary>
        /// Destroys all rows without raising events or adding history.
        /// </summary>
        public void Reset()
        {
            foreach (var stepMediaItem in AllMediaItems)
            {
                Destroy(stepMediaItem.gameObject);
            }

            AllMediaItems.Clear();
        }

        public void PopulateMediaList(List<FileSchema> mediaList)
        {
            Reset();
            foreach (var mediaItem in mediaList)
            {
                CreateItem(mediaItem);
            }
        }

        /// <summary>
        /// A new row gets ListId equal to the current Count, which is the index it takes once
        /// added. For example, with two rows the new row gets 2.
        /// </summary>
        public StepMediaItem CreateItem(FileSchema data)
        {
            var newItemPrefab = Instantiate(prefab);
            newItemPrefab.transform.parent = ListHolder;
            newItemPrefab.transform.localScale = Vector3.one;
            newItemPrefab.SetActive(true);
            StepMediaItem newStep = newItemPrefab.GetComponent<StepMediaItem>();
            newStep.Init(data, AllMediaItems.Count);
            newStep.ListManager = this;
            AllMediaItems.Add(newStep);
            return newStep;
        }

        public List<FileSchema> GetStepMediaList()
        {
            List<FileSchema> returnValue = new List<FileSchema>();
            // Sorts AllMediaItems itself into on-screen order, so indexing later matches what the
            // user sees.
            AllMediaItems = AllMediaItems.OrderBy(item => item.transform.GetSiblingIndex()).ToList();
            for (int i = 0; i < AllMediaItems.Count; i++)
            {
                returnValue.Add(AllMediaItems[i].MediFileRef);
                AllMediaItems[i].ListId = i;
            }

            return returnValue;
        }

        public void SelectNewMediaItem()
        {
            ExtensionFilter[] extensions = new[]
            {
                new ExtensionFilter("Media Files", "mp4", "jpg", "jpeg", "pdf"),
            };

            // Allows selecting several files. The history point below is added whatever number of
            // paths comes back.
            string[] bsPath = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions, true);

            foreach (var newFile in bsPath)
            {
                LoadNewMediaFile(newFile);
            }

            if (RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Media File Added");
            }
        }

        private void LoadNewMediaFile(string newFile)
        {
            // Null paths are skipped.
            if (newFile != null)
            {
                FileInfo fileInfo = new FileInfo(newFile);

                FileSchema newFileSchema = new FileSchema
                {
                    FileExtension = fileInfo.Extension,
                    FileName = fileInfo.Name,
                    ReleventNodeRef = ProcedureIOSceneManager.ActiveNode.ThisNodeInfo.Identifier
                };

                var newMedia = CreateItem(newFileSchema);
                // The row is created before Upload is called, so it can show progress as soon as
                // the upload starts.
                newMedia.Upload(newFile);

                OnListChanged.Invoke();
            }
        }

        public void OnOrderChange()
        {
            // Delays the notification by 0.1 s through MonoBehaviour.Invoke. Each call schedules
            // its own callback.
            Invoke(nameof(OrderChangedDelayed), .1f);
        }

        private void OrderChangedDelayed()
        {
            OnListChanged.Invoke();

            if (RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Interactions Order Changed");
            }
        }
    }
}
