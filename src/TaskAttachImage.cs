/*
 * Takes a photo with the native camera, rotates it using its EXIF data, encodes it as JPG and
 * uploads it. The active task then gets an "attached an image" comment. SendFileToServer gets two
 * callbacks. UploadComment posts a comment that references the uploaded FileId. OnlyVisualChange
 * stores a local unsynced comment that carries the bytes. The spinner stays on from the start of
 * an upload until Done or Failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using SELVEVIK.Static;
using SELVEVIK.NetworkManager;

public class TaskAttachImage : MonoBehaviour
{
    public bool showToasts;
    public GameObject Spinner;
    public bool DebugMode;
    public string PathToDebugPhoto;

    public void OpenCamera()
    {
       // 1280 is passed to NativeCamera as the largest allowed image size.
       TakePicture(1280);
    }

    private void TakePicture(int maxSize)
    {
        if(showToasts)
            ToastManager.Show("Take Image");
        if (DebugMode)
        {
            UploadFile(PathToDebugPhoto);
        }
        NativeCamera.TakePicture((path) =>
        {
            Debug.Log("Took pic " + path);
            // A null or empty path means no photo was taken. The method returns before the spinner
            // is shown.
            if (path == null || path == "")
            {
                return;  
            }
            UploadFile(path);
        }, maxSize, true);
    }

    private void UploadFile(string path)
    {
        Spinner.SetActive(true);
        byte[] photoByteArray = null;
        try
        {
            // Reading, rotating or encoding the file can throw. Any failure hides the spinner and
            // skips the upload.
            photoByteArray = Functions.RotateImageByExif(path).EncodeToJPG();
            if (showToasts)
                ToastManager.Show("Bytes: " + photoByteArray.Length);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to load image\n" + e.Message);
            // After a failed load nothing is uploaded.
            Failed();
            return;
        }
        
        // A failed upload hides the spinner and shows a toast. No comment is added.
        NetworkManager.SendFileToServer(photoByteArray, Path.GetFileName(path), UploadComment, null, true, OnlyVisualChange).Fail(() =>
        {
            Failed();
            ToastManager.Show("Failed to upload file");
        });
    }

    void OnlyVisualChange(byte[] FileSchema)
    {
        // Works on the local task only. The comment holds the raw bytes in OfflineData and is
        // marked unsynced. The task is flagged dirty, saved locally and reloaded so the image
        // appears.
        var task = TaskController.Instance.ActiveTask;

        task.AttachedComments.Add(new TaskComment()
        {
            Body = ApplicationConfig.ActiveUser.Name + " attached an image",
            CreatedBy = ApplicationConfig.ActiveUser,
            CreatedIn = DateTime.Now,
            Synced = false,
            OfflineData = FileSchema
        });

        task.IsDirty = true;
        task.LastUpdated = DateTime.Now;
        TaskListController.Instance.SaveLocalTasks();
        
        TaskController.Instance.LoadTask(task, true);
        Done();
    }

    void UploadComment(FileData FileSchema)
    {
        if(showToasts)
            ToastManager.Show("Uploading comment with " + FileSchema.FileId);
        var comment = new TaskComment()
        {
            Body = ApplicationConfig.ActiveUser.Name + " attached an image",
            CreatedBy = ApplicationConfig.ActiveUser,
            Attachments = new List<string> {FileSchema.FileId},
            CreatedIn = DateTime.Now
        };   
        
        // On success the server's comment list replaces the local one, which is then saved and
        // reloaded.
        TasksNetworkManager.AddComment(TaskController.Instance.ActiveTask, comment).Then((taskData) =>
        {
            if(showToasts)
                ToastManager.Show("finished adding Comment");
            TaskController.Instance.ActiveTask.AttachedComments = taskData;
            TaskListController.Instance.SaveLocalTasks();
            TaskController.Instance.LoadTask(TaskController.Instance.ActiveTask, true);

            Done();
        }).Fail(() =>
        {
            // If posting fails, the comment is kept locally as unsynced and the task is flagged
            // dirty, so it is saved with the local tasks.
            comment.Synced = false;
            TaskController.Instance.ActiveTask.AttachedComments.Add(comment);
            TaskController.Instance.ActiveTask.IsDirty = true;
            TaskListController.Instance.SaveLocalTasks();
            TaskController.Instance.LoadTask(TaskController.Instance.ActiveTask, true);

            Failed();
        });
    }

    public void Done()
    {
        Spinner.SetActive(false);
    }

    public void Failed()
    {
        Spinner.SetActive(false);
    }
}
