/*
 * Shows a PDF scene object. Each init activates its holder and loads the document from the web by
 * the data's file id, but only on the first init. Then it calls OnLocalCreated.
 */
using Teldazo.Data.ImmersiveRoom;
using UnityEngine;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    public class PDFSceneObject : SceneObject2D<PDFSceneObjectData>
    {
        [SerializeField] private Paroxe.PdfRenderer.PDFViewer pdfViewer;
        [SerializeField] private GameObject pdfHolder;
        private bool isLoaded;
        protected override void OnInit(PDFSceneObjectData data)
        {
            pdfHolder.SetActive(true);
            
            if (!isLoaded)
            {
                pdfViewer.LoadDocumentFromWeb(data.FileSchema.FileId, 0);
                isLoaded = true;
            }
            OnLocalCreated();
        }
    }
}
