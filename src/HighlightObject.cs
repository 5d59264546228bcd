using System;
using SELVEVIK.Data;
using SELVEVIK.Generic;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.Events;
using Microsoft.MixedReality.Toolkit.UI;

#region HighlightOptions

/// <summary>
/// Per-call highlight settings; null fields are left unset rather than forced to a value.
/// </summary>
public class HighlightOptions
{
    public enum HIGHLIGHT_IMPLEMENTATION
    {
        HIGHLIGHT_PLUS,
        HIGHLIGHT_SYSTEM,
        XRHighlight,
        /// <summary>
        /// Named by the immersive room's objects and measure points; HighlightManager has no branch
        /// of its own for them, so they get the simple highlight as XRHighlight does.
        /// </summary>
        PETUNIO,
        OUTLINE_SHADER_V2
    }

    /// <summary>
    /// Default fill opacity, on a 0 to 1 scale.
    /// </summary>
    public float alpha = 0.2f;
    public bool blink;
    public float? outlineWidth = null;
    public float? overlay = null;
    public HIGHLIGHT_IMPLEMENTATION? implementation = null;

    public bool highestQuality;

    /// <summary>
    /// Ignore highlight if the target is already highlighted.
    /// </summary>
    public bool ignoreIfHighlighted;

    public bool copyMaterialData;
    public bool Notify = true;
}

#endregion

#region UnityEvents

/// <summary>
/// Carries the target, colour, options and a flag to highlight listeners.
/// </summary>
[Serializable]
public class UnityHighlightEvent : UnityEvent<GameObject, Color, HighlightOptions, bool>
{
}

#endregion
