/*
 * Serializable menu entry made of a label, option data and a UnityEvent to invoke on selection.
 */
using System;
using MaterialUI;
using UnityEngine.Events;
using Microsoft.MixedReality.Toolkit.Utilities;

[Serializable]
public class ContextMenuOption
{
    public string OptionName;
    public OptionData Option;
    public UnityEvent OnSelected;
}
