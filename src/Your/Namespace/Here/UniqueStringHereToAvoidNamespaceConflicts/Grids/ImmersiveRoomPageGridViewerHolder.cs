/*
 * Views holder for one grid cell: it finds the ImmersiveRoomItemThumbnailViewer on the cell root
 * before base collection runs, and returns the root's first child as the cell's views.
 */
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;

namespace Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids
{
	public class ImmersiveRoomPageGridViewerHolder : CellViewsHolder
	{	
		public ImmersiveRoomItemThumbnailViewer viewer;           
		
        public override void CollectViews()
		{
            viewer = root.GetComponent<ImmersiveRoomItemThumbnailViewer>();

            base.CollectViews();
		}

        protected override RectTransform GetViews()
        {
            return root.GetChild(0) as RectTransform;
        }
    }
}
