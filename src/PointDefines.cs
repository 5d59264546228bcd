/*
 * A serializable holder for a single line entry type that can be edited in the inspector.
 */
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PointDefines
{
    public LineEntryType EntryType;
}
