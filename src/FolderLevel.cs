/*
 * Tree node that wraps a Folder with parent and child links; Depth stays -1 until something
 * assigns it.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;

public class FolderLevel
{
    public FolderLevel ParentLevel;
    public Folder FOlderRef;
    [SerializeReference]
    public List<FolderLevel> SubFolderLevel;

    public int Depth = -1;
}
