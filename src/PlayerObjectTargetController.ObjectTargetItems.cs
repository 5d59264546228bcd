using System.Collections.Generic;
using SELVEVIK.Data.ObjectTarget;

public partial class PlayerObjectTargetController
{
    /// <summary>
    /// Makes the list the twin's targets; the list's change handler then creates or updates a
    /// tracker per item.
    /// </summary>
    private void SetObjectTargetItems(List<ObjectTargetItem> newObjectTargetItemList)
    {
        objectTargetItemList.Value = newObjectTargetItemList;
    }
}
