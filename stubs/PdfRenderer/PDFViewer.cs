// Stand-in for PDF Renderer (Paroxe.PdfRenderer): the PDF viewer component. Nothing is rendered: the
// viewer loads a document's bytes (from a file, or from the web through UnityWebRequest), counts its
// pages, and holds the current page and the zoom, raising its events when they change.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public delegate void PageChangedEventHandler(PDFViewer sender, int oldPageIndex, int newPageIndex);

        public delegate void ZoomChangedEventHandler(PDFViewer sender, float oldZoom, float newZoom);

        private static readonly Regex s_PageObject = new Regex(@"/Type\s*/Page(?!s)");

        private int m_CurrentPageIndex;
        private float m_ZoomFactor = 1f;

        public event PageChangedEventHandler OnCurrentPageChanged;

        public event ZoomChangedEventHandler OnZoomChanged;

        /// <summary>The loaded document's bytes (null when none is loaded).</summary>
        public byte[] DataBuffer { get; private set; }

        public string FilePath { get; private set; }

        public bool IsLoaded => DataBuffer != null;

        public int PageCount { get; private set; }

        /// <summary>The scroll view the pages sit in (the viewer's child).</summary>
        public ScrollRect ScrollViewRect => GetComponentInChildren<ScrollRect>(true);

        public int CurrentPageIndex
        {
            get => m_CurrentPageIndex;
            set
            {
                int page = Mathf.Clamp(value, 0, Mathf.Max(0, PageCount - 1));
                if (page != m_CurrentPageIndex)
                {
                    int old = m_CurrentPageIndex;
                    m_CurrentPageIndex = page;
                    OnCurrentPageChanged?.Invoke(this, old, page);
                }
            }
        }

        public float ZoomFactor
        {
            get => m_ZoomFactor;
            set
            {
                if (!Mathf.Approximately(value, m_ZoomFactor))
                {
                    float old = m_ZoomFactor;
                    m_ZoomFactor = value;
                    OnZoomChanged?.Invoke(this, old, value);
                }
            }
        }

        public void LoadDocumentFromFile(string filePath, int pageIndex = 0)
        {
            UnloadDocument();
            if (!File.Exists(filePath))
            {
                Debug.LogError($"PDFViewer: no file at {filePath}");
                return;
            }
            FilePath = filePath;
            Load(File.ReadAllBytes(filePath), pageIndex);
        }

        /// <summary>Downloads the document, then loads it (on a later frame).</summary>
        public void LoadDocumentFromWeb(string url, int pageIndex = 0)
        {
            UnloadDocument();
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest().completed += _ =>
            {
                if (request.result == UnityWebRequest.Result.Success)
                {
                    FilePath = url;
                    Load(request.downloadHandler.data, pageIndex);
                }
                else
                {
                    Debug.LogError($"PDFViewer: could not download {url}: {request.error}");
                }
                request.Dispose();
            };
        }

        public void UnloadDocument()
        {
            DataBuffer = null;
            FilePath = null;
            PageCount = 0;
            m_CurrentPageIndex = 0;
        }

        private void Load(byte[] data, int pageIndex)
        {
            DataBuffer = data;
            PageCount = Math.Max(1, s_PageObject.Matches(Encoding.Latin1.GetString(data)).Count);
            CurrentPageIndex = pageIndex;
        }
    }
}
