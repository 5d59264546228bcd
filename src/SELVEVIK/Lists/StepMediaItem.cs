/*
 * One row of a step's media list. Init binds a FileSchema and the row's list position. Upload
 * reads a local file, marks the schema as uploading and sends the bytes to the server, while
 * Update reports upload progress each frame. On success, the server's ids are copied into the
 * schema and OnUploadComplete fires. On failure, a toast is shown and the uploading flag is
 * cleared. OnRemove asks the owning StepMediaList to drop the row at ListId.
 */
using System.IO;
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.NetworkManager;
using MaterialUI;
using SFB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class StepMediaItem : MonoBehaviour
    {
        public Text MediaName;
        public FileSchema MediFileRef;
        /// <summary>
        /// The row's index in StepMediaList.AllMediaItems, which GetStepMediaList renumbers.
        /// </summary>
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
            // Reads the whole file into memory before sending it.
            var imageBytes = File.ReadAllBytes(newFile);
            var filename = Path.GetFileName(newFile);

            MediFileRef.IsUploading = true;

            NetworkManager.NetworkManager.SendFileToServer(imageBytes, filename,
                    delegate(FileSchema f)
                    {
                        Debug.Log("Upload Complete " + f.FileId);
                        MediFileRef.FileId = f.FileId;
                        MediFileRef._id = f._id;
                        MediFileRef.IsUploading = false;
                        OnUploadComplete.Invoke();
                    }, delegate(HTTPRequest request, long uploaded, long length)
                    {
                        // Progress is stored as a 0–1 fraction. For example, 250 of 1000 bytes
                        // gives 0.25.
                        float prog = (float) uploaded / (float) length;
                        MediFileRef.PercentUploaded = prog;
                    })
                .Fail(delegate()
                {
                    ToastManager.Show("Failed to upload file", null);
                    MediFileRef.IsUploading = false;
                });
        }
    }
}
