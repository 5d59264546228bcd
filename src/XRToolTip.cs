/*
 * Shows a text tooltip while the pointer is over a button by switching a CanvasGroup's alpha
 * between 1 and 0. It starts hidden and hides again when disabled.
 */
using SELVEVIK.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class XRToolTip : MonoBehaviour
{
    [TextArea(3, 10)]
    public string Text;
    public UIButton ButtonRef;
    public CanvasGroup CanvasGroupRef;
    public TextMeshProUGUI TextRef;

    /// <summary>
    /// Hiding here means a re-enabled tooltip starts invisible instead of keeping the alpha it had
    /// when disabled.
    /// </summary>
    public void OnDisable()
    {
        HideToolTip();
    }

    void Start()
    {
        HideToolTip();
        // Without an assigned button, the nearest UIButton on this object or its parents is used;
        // if none is found, the tooltip is never shown by hovering.
        if (!ButtonRef)
            ButtonRef = GetComponentInParent<UIButton>();


        if (ButtonRef)
        {
            ButtonRef.OnPointerEnter.AddListener(ShowToolTip);
            ButtonRef.OnPointerExit.AddListener(HideToolTip);
        }

        SetText();

    }

    [EasyEditor.Inspector]
    public void SetText()
    {
        TextRef.text = Text;
    }

    public void ShowToolTip()
    {
        CanvasGroupRef.alpha = 1;
    }

    public void HideToolTip()
    {
        CanvasGroupRef.alpha = 0;
    }
}
