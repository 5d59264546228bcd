/*
 * State for one dropdown group: its name, procedures, open state, and whether options are built.
 */
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;

public class VirtualRoomDropdownData
{
    public string GroupName;
    public List<Procedure> Options;
    public bool IsOpen, CreateOptions, WereItemsLoaded;
}
