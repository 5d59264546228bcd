/*
 * UI row for one FileSchema media file; it uploads the file and reports progress. Upload reads the
 * whole file into memory, marks the schema as uploading and sends it through NetworkManager. The
 * progress callback stores a fraction that Update passes to UploadProgress every frame while
 * uploading. On completion the server's ids are copied into the schema and OnUploadComplete is
 * raised; on failure a toast is shown and the uploading flag is cleared.
 */
using UnityEngine;
using SELVEVIK.Data;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using MaterialUI;
using BestHTTP;
using System.IO;
using SELVEVIK.NetworkManager;

public class StepMediaItem : MonoBehaviour
{
    public Text MediaName;
    public FileSchema MediFileRef;
    public int ListId;
    public StepMediaList ListManager;
    public UnityEvent OnUploadComplete;
    public UnityEventFloat UploadProgress;

    public void Update()
    {
        if (MediFileRef.IsUploading)
        {
            UploadProgress.Invoke(MediFileRef.PercentUploaded);
        }
    }

    public void Init(FileSchema data, int id)
    {
        MediFileRef = data;
        ListId = id;
        MediaName.text = MediFileRef.FileName;
    }

    public void OnRemove()
    {
        ListManager.RemoveMediaItem(ListId);
    }

    public void Upload(string newFile)
    {
        var bytes = File.ReadAllBytes(newFile);
        string fileName = Path.GetFileName(newFile);
        MediFileRef.IsUploading = true;
        NetworkManager.SendFileToServer(bytes, fileName, (FileSchema f) =>
        {
            Debug.Log("Upload Complete " + f.FileId);
            // Only the server's FileId and _id are taken; the name and extension set locally stay
            // as they are.
            MediFileRef.FileId = f.FileId;
            MediFileRef._id = f._id;
            MediFileRef.IsUploading = false;
            OnUploadComplete.Invoke();
        }, (HTTPRequest request, long uploaded, long length) =>
        {
            // Fraction of bytes sent; for example, 250 of 1000 gives 0.25.
            float percent = (float)uploaded / (float)length;
            MediFileRef.PercentUploaded = percent;
        }
        ).Fail(()=>
        {
            ToastManager.Show("Failed to upload file");
            MediFileRef.IsUploading = false;
        });

    }
}
