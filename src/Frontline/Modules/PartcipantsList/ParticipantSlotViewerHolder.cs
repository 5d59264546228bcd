/*
 * Wraps one OSA list item and, once base view collection finishes, grabs the ParticipantSlot
 * component from the item's root.
 */
using Com.TheFallenGames.OSA.Core;
using SELVEVIK.Modules.ParticipantsList;

namespace Frontline.Modules.PartcipantsList
{
    public class ParticipantSlotViewerHolder  : Com.TheFallenGames.OSA.Core.BaseItemViewsHolder
    {
        public ParticipantSlot viewer;

        public override void CollectViews()
        {
            base.CollectViews();
            root.TryGetComponent(out viewer);
        }
    }       
}
