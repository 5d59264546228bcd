/*
 * Uploads raw bytes and mirrors the outcome onto the FileSchema. Success copies the server's ids,
 * clears IsUploading and calls OnUploadComplete. Failure shows a toast and clears IsUploading
 * without calling it.
 */
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using MaterialUI;
using UnityEngine;

public static class FileDataExtensions
{
    public static void UploadToServer(this FileSchema fileScheme, byte[] fileRaw, string fileName, System.Action OnUploadComplete)
    {
        NetworkManager.SendFileToServer(fileRaw, fileName, (f) =>
        {
            Debug.Log("Upload Complete " + f.FileId);
            if (ToastManager.HasInstance && !ToastManager.Instance.m_IsActive) 
            {
                ToastManager.Show("File Uploaded");
            }
            fileScheme.FileId = f.FileId;
            fileScheme._id = f._id;
            fileScheme.IsUploading = false;
            OnUploadComplete.Invoke();
        }, (request, uploaded, length) =>
        {
            // A fraction, not a percent: 512 of 2048 bytes gives 0.25.
            var percentage = (float)uploaded / length;
            fileScheme.PercentUploaded = percentage;
        }).Fail(() =>
        {
            ToastManager.Show("Failed to upload file");
            fileScheme.IsUploading = false;
        });
    }
}
