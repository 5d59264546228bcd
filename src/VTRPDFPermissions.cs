/*
 * Keeps each listed PDF viewer in step between host and guests. On the host, Init's handlers copy
 * page, zoom and scroll position into the shared MediaState and call OnMediaStateChanged. On
 * guests, SetForGuest reads those values back into the viewers and locks them through a
 * CanvasGroup unless RoamFree is set. Init must run before the Set methods, because they expect
 * the CanvasGroup it adds.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;

[Serializable]
public class VTRPDFPermissions : VTRDataPermisision
{
    [SerializeField] private List<PDFViewer> pdfViewers;

    public void Init()
    {
        pdfViewers.ForEach(InitPDFViewer);
    }

    void InitPDFViewer(PDFViewer pdfViewer)
    {
        // The CanvasGroup added here is what SetForGuest and SetForHost later toggle, and they
        // fetch it without a null check.
        if (pdfViewer.gameObject.GetComponent<CanvasGroup>() == null)
        {
            pdfViewer.gameObject.AddComponent<CanvasGroup>();
        }
        pdfViewer.OnCurrentPageChanged += (sender, pageIndex, newPageIndex) =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }

            mediaState.PDFPage = newPageIndex;

            synchronizer.OnMediaStateChanged();
        };

        pdfViewer.OnZoomChanged += (sender, zoom, newZoom) =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }

            mediaState.PDFZoomFactor = newZoom;

            synchronizer.OnMediaStateChanged();
        };

        // The scroll listener is attached through ExecuteByCondition, conditioned on
        // ScrollViewRect being non-null, rather than directly.
        Functions.instance.ExecuteByCondition(() => pdfViewer.ScrollViewRect != null, () =>
        {
            pdfViewer.ScrollViewRect.onValueChanged.AddListener(val =>
            {
                if (NoVTRManagerOrIsNotHost)
                {
                    return;
                }
                
                // Only moves made while the left mouse button is held or the wheel turns are sent;
                // position changes without such input, like the ones SetForGuest writes, are
                // ignored.
                if (Input.GetMouseButton(0) == false && Input.mouseScrollDelta.magnitude <= 0.01f)
                {
                    return;
                }

                mediaState.PDFRectHorizontalPosition = pdfViewer.ScrollViewRect.horizontalNormalizedPosition;
                mediaState.PDFRectVerticalPosition = pdfViewer.ScrollViewRect.verticalNormalizedPosition;

                synchronizer.OnMediaStateChanged();
            });
        }, 1);
    }

    public void SetForGuest()
    {
        pdfViewers.ForEach(SetPDFViewerForGuest);
    }

    void SetPDFViewerForGuest(PDFViewer pdfViewer)
    {
        CanvasGroup canvasGroup = pdfViewer.gameObject.GetComponent<CanvasGroup>();
        canvasGroup.interactable = RoamFree;
        canvasGroup.blocksRaycasts = RoamFree;
        // Page, zoom and scroll are forced to the host's values only while the guest is locked;
        // with RoamFree the guest keeps its own view.
        if (pdfViewer != null && pdfViewer.IsLoaded && RoamFree == false)
        {
            pdfViewer.CurrentPageIndex = mediaState.PDFPage;
            pdfViewer.ZoomFactor = mediaState.PDFZoomFactor;
            pdfViewer.ScrollViewRect.horizontalNormalizedPosition = mediaState.PDFRectHorizontalPosition;
            pdfViewer.ScrollViewRect.verticalNormalizedPosition = mediaState.PDFRectVerticalPosition;
        }
    }

    public void SetForHost()
    {
        pdfViewers.ForEach(SetPDFViewerForHost);
    }

    void SetPDFViewerForHost(PDFViewer pdfViewer)
    {
        CanvasGroup canvasGroup = pdfViewer.gameObject.GetComponent<CanvasGroup>();
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        // The host copies its scroll position here on every tick as well as from the input-driven
        // listener; page and zoom are sent only from their change events.
        if (pdfViewer != null && pdfViewer.IsLoaded)
        {
            mediaState.PDFRectHorizontalPosition = pdfViewer.ScrollViewRect.horizontalNormalizedPosition;
            mediaState.PDFRectVerticalPosition = pdfViewer.ScrollViewRect.verticalNormalizedPosition;
        }
    }
}
