/*
 * Copies the viewer's string form to the clipboard and shows a toast on a double press, meaning
 * two pointer-downs less than 500 ms apart.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using MaterialUI;

public class CopyMetaData : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private MetaDataViewer viewer;

    DateTime lastClickTime = DateTime.MinValue;

    public void OnPointerDown(PointerEventData eventData)
    {
        var now = DateTime.Now;

        if ((now - lastClickTime).TotalMilliseconds < 500)
        {
            CopyToClipboard();
        }

        // Updated even after a copy, so a third quick press copies again.
        lastClickTime = now;
    }

    private void CopyToClipboard()
    {
        ClipboardExtension.CopyToClipboard(viewer.ToString());
        ToastManager.Show("Meta Data copied");
    }
}
