/*
 * Manages StepMediaItem rows under ListHolder. PopulateMediaList rebuilds the rows from existing
 * FileSchema entries. SelectNewMediaItem opens a file dialog and, for each file picked, creates a
 * row and starts its upload. GetStepMediaList returns the schemas in on-screen order, and ListId
 * is kept equal to each row's list index.
 */
using System.Collections.Generic;
using UnityEngine;
using SFB;
using SELVEVIK.Data;
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;

public class StepMediaList : MonoBehaviour
{
    public GameObject prefab;
    public Transform ListHolder;
    public List<StepMediaItem> AllMediaItems;

    public UnityEvent OnListChanged;
    public UnityEvent OnItemRemoved;


    /// <summary>
    /// Renumbering runs before the events, so handlers see updated ids.
    /// </summary>
    public void RemoveMediaItem(int id)
    {
        Destroy(AllMediaItems[id].gameObject);
        AllMediaItems.RemoveAt(id);
        for (int i = 0; i < AllMediaItems.Count; i++)
        {
            AllMediaItems[i].ListId = i;
        }
        OnListChanged.Invoke();
        OnItemRemoved.Invoke();
    }


    public void Reset()
    {
        foreach (StepMediaItem mediaItem in AllMediaItems)
        {
            Destroy(mediaItem.gameObject);
        }
        AllMediaItems.Clear();
    }


    /// <summary>
    /// Raises no list events, whereas adding a new file raises OnListChanged.
    /// </summary>
    public void PopulateMediaList(List<FileSchema> mediaList)
    {
        Reset();

        foreach (var mediaItemData in mediaList)
        {
            CreateItem(mediaItemData);
        }
    }

    public StepMediaItem CreateItem(FileSchema data)
    {
        var go = Instantiate(prefab);
        go.transform.parent = ListHolder;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        var media = go.GetComponent<StepMediaItem>();
        media.Init(data, AllMediaItems.Count);
        media.ListManager = this;
        AllMediaItems.Add(media);
        return media;
    }


    public List<FileSchema> GetStepMediaList()
    {
        var res = new List<FileSchema>();
        // Sorting by sibling index picks up rows that were reordered in the transform hierarchy.
        // Example: rows A and B with B moved first give the result [B, A] with ids 0 and 1.
        AllMediaItems = AllMediaItems.OrderBy(item => item.transform.GetSiblingIndex()).ToList();
        for (int i = 0; i < AllMediaItems.Count; i++)
        {
            res.Add(AllMediaItems[i].MediFileRef);
            AllMediaItems[i].ListId = i;
        }

        return res;
    }

    /// <summary>
    /// Each media file the user picks is added to the list and uploaded; a cancelled dialog adds
    /// none.
    /// </summary>
    public void SelectNewMediaItem()
    {
        ExtensionFilter[] extensions = new[]
        {
            new ExtensionFilter("Media Files", "mp4", "jpg", "jpeg", "pdf"),
        };

        // The final true argument lets the user select several files at once.
        foreach (string newFile in StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions, true))
        {
            LoadNewMediaFile(newFile);
        }
    }

    private void LoadNewMediaFile(string newFile)
    {
        if (newFile != null)
        {
            FileInfo mediaFileInfo = new FileInfo(newFile);

            var fileRef = new FileSchema
            {
                FileExtension = mediaFileInfo.Extension,
                FileName = mediaFileInfo.Name
            };
            // FileInfo.Extension includes the leading dot, for example ".mp4"; when parsing fails,
            // TryParse sets FileType to the enum's default value.
            Enum.TryParse(mediaFileInfo.Extension, out fileRef.FileType);
            var mediaItem = CreateItem(fileRef);
            // The upload starts at once. OnListChanged fires before the upload finishes, while the
            // schema still has no server ids.
            mediaItem.Upload(newFile);


            OnListChanged.Invoke();
        }
    }

}
