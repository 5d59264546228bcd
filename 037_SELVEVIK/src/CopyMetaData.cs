using System;
using UnityEngine;
using UnityEngine.EventSystems;
using MaterialUI;

public class CopyMetaData : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private MetaDataViewer viewer;

    /// <summary>
    /// Starting at creation time means a single click within 500 ms of load also counts as a double
    /// click.
    /// </summary>
    DateTime lastClickTime = DateTime.Now;

    public void OnPointerDown(PointerEventData eventData)
    {
        var now = DateTime.Now;

        // Two presses less than 500 ms apart count as a double click and copy the viewer's text.
        if ((now - lastClickTime).TotalMilliseconds < 500)
        {
            CopyToClipboard();
        }

        lastClickTime = now;
    }

    private void CopyToClipboard()
    {
        ClipboardExtension.CopyToClipboard(viewer.ToString());
        ToastManager.Show("Meta Data copied");
    }
}
