/*
 * Shows one uploaded file as an attachment row: a file name label, a type label and a type icon
 * picked from the scene manager's sprite array by extension. SelectAttachment opens a file dialog
 * and uploads the chosen file's bytes. On success it stores the returned FileSchema, fills the row
 * and raises OnUpdateAttachment. ClearAttachment empties the row and the stored schema and raises
 * the same event.
 */
using System.IO;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace SELVEVIK.Managers
{
    public class AttachmentManager : MonoBehaviour
    {
        public Text FileName;
        public Text Type;
        public Image TypeImage;
        public ProcedureIOSceneManager ProcedureIoSceneM;
        public GameObject PanelManager;
        public UnityEvent OnUpdateAttachment;

        /// <summary>
        /// Schema of the attached file as returned by the upload; reset to its default value when
        /// the attachment is cleared.
        /// </summary>
        public FileSchema ThisFileSchema;

        private void Start()
        {
            CheckForMainReference();
        }

        private void Update()
        {
        }

        public void FillAttachmentData(FileSchema fileDta)
        {
            FileName.text = fileDta.FileName;
            Type.text = fileDta.FileType.ToString();
            SetFileTypeTexture(fileDta.FileExtension);
        }

        /// <summary>
        /// Falls back to the ProcedureIOSceneManager singleton when no reference was set in the
        /// inspector. SetFileTypeTexture also runs this, so filling the row before Start still
        /// finds the sprites.
        /// </summary>
        public void CheckForMainReference()
        {
            if (!ProcedureIoSceneM)
            {
                ProcedureIoSceneM = ProcedureIOSceneManager.Instance;
            }
        }

        public void SetFileTypeTexture(string Typ)
        {
            CheckForMainReference();
            // Matching ignores case. Sprite slot 1 is used for jpg, png and jpeg, 2 for pdf, 3 for
            // mp4, and 0 for anything else, including the "none" passed when clearing.
            switch (Typ.ToLower())
            {
                case "jpg":
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[1];
                    break;
                case "png":
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[1];
                    break;
                case "jpeg":
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[1];
                    break;
                case "mp4":
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[3];
                    break;
                case "pdf":
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[2];
                    break;
                default:
                    TypeImage.sprite = ProcedureIoSceneM.AttachmentTypeTextures[0];
                    break;
            }
        }

        public void SelectAttachment()
        {
            var filePath = FileDialog.OpenStepSelectFN();

            // A null path is taken as a cancelled dialog, and nothing is read or uploaded.
            if (filePath != null)
            {
                FileInfo fileInfo = new FileInfo(filePath);
                var bytes = System.IO.File.ReadAllBytes(filePath);
                var fileName = Path.GetFileName(filePath);
                // The row, the schema and the event change only inside this completion callback,
                // after the server has returned the stored file's schema.
                SELVEVIK.NetworkManager.NetworkManager.SendFileToServer(bytes, fileName, f =>
                {
                    Debug.Log("Upload Complete " + f.FileId);
                    ThisFileSchema = f;
                    FillAttachmentData(f);
                    OnUpdateAttachment.Invoke();
                }, null, null);
            }
        }

        public void ClearAttachment()
        {
            FileName.text = "";
            Type.text = "";
            SetFileTypeTexture("none");
            ThisFileSchema = default(FileSchema);
            OnUpdateAttachment.Invoke();
        }

        /// <summary>
        /// Clears the shown fields as ClearAttachment does, but keeps ThisFileSchema and raises no
        /// OnUpdateAttachment, for refilling the panel without signalling a change.
        /// </summary>
        public void ClearData()
        {
            FileName.text = "";
            Type.text = "";
            SetFileTypeTexture("none");
        }

        public void FillInfo(Data.Node releventNode)
        {
        }
    }
}
