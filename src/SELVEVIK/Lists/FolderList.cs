/*
 * Plain data holders for procedures and folders. ModelProceduresAndFolders pairs a list of
 * published procedures with a list of folders. FolderLevel is one node of a folder tree that
 * points to its parent, its Folder and its child levels.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    using Procedure = SELVEVIK.Data.Procedure;
    [Serializable]
    public class ModelProceduresAndFolders
    {
        public List<Procedure> publishedProcedures;
        public List<Folder> folders;
    }

    public class FolderLevel
    {
        /// <summary>
        /// Stays -1 until a depth is assigned, so -1 marks a level whose depth has not been set.
        /// </summary>
        public int Depth = -1;
        public FolderLevel ParentLevel;

        public Folder FOlderRef;

        [SerializeReference]
        public List<FolderLevel> SubFolderLevel;
    }
}
