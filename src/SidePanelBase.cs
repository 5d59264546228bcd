/*
 * Panel base where Show opens and Hide closes the panel, ignoring the node argument;
 * UpdateMediaList is an empty hook.
 */
using UnityEngine;
using SELVEVIK.Managers.Panelmanager;

public class SidePanelBase : Panel
{
    public virtual void Show(GameObject ReleventNode)
    {
        OpenPanel();
    }


    public virtual void Hide()
    {
        ClosePanel();
    }

    public virtual void UpdateMediaList()
    {

    }
}
