/*
 * Base for side panels: Show opens and Hide closes the underlying Panel, ignoring the node
 * argument, and UpdateMediaList does nothing until overridden.
 */
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.NodeTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Lists;

namespace SELVEVIK.Managers.Panels {
	public class SidePanelBase : Panel
    {

	    public StepMediaList StepMediaList;
		
		public virtual void Show(GameObject ReleventNode){        
			OpenPanel();
		}

        public virtual void Hide(){
            ClosePanel();
        }

		public virtual void UpdateMediaList()
        {

        }
	}
}
