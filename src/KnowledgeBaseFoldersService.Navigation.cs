using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;

public partial class KnowledgeBaseFoldersService
{
    /// <summary>
    /// Opens the folder above the current one. A top-level folder's parent is "root", which is not
    /// a stored folder and is held as no current folder; at the root nothing changes.
    /// </summary>
    private void GoToParentFolder()
    {
        if (currentFolder.Value == null)
        {
            return;
        }

        currentFolder.Value = CollectionsOperations.LookUp(activeProjectFolders.Value, currentFolder.Value.ParentFolder)
            .Reduce(() => null);
    }
}
