/*
 * Holds one PDF entry's label and file path, and when pressed opens that file in the assigned
 * PDFViewer.
 */
using SELVEVIK.Data;
using SELVEVIK.Static;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class FileEntry : MonoBehaviour
    {
        public Text FileName;
        public UnityEvent OnPressedEvent;
        [Newtonsoft.Json.JsonIgnore] public PDFViewer MainPdfViewer;

        public string Path;

        void Start() { }

        public void OnPressedFn()
        {
            // The event fires before the viewer loads the file at Path.
            OnPressedEvent.Invoke();
            MainPdfViewer.LoadDocumentFromFile(Path);
        }

        // Update is called once per frame
        void Update() { }
    }
}
