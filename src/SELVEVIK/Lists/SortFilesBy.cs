/*
 * Selects one of three sort keys for file lists.
 */
namespace SELVEVIK.Lists
{
    public enum SortFilesBy
    {
        Name,
        DateModified,
        DateCreated
    }
}
