/*
 * Holds one procedure-tree entry: a folder-or-procedure flag, a display name, and the collapse,
 * indentation and identifier properties of ICollapsable.
 */
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DigitalTwinProcedureItemData : ICollapsable
{
    #region Public
    public bool IsFolder;
    public string Name;
    public bool CanCollapsed { get; set; }
    public bool IsCollapsed { get; set; }
    public int Indent { get; set; }
    public bool UseIndentation { get; set; }
    public string Identifier { get; set; }
    #endregion
}
