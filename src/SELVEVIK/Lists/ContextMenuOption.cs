/*
 * Serializable settings for one context-menu entry: a label, option data, an event to raise on
 * selection, and a ClearSelectedAtEnd flag that defaults to true.
 */
using System;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.Lists
{
    [Serializable]
    public class ContextMenuOption
    {
        public string OptionName;
        public OptionData Option;
        public UnityEvent OnSelected;
        public bool ClearSelectedAtEnd = true;
    }
}
