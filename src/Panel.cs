/*
 * Gives a UI object open and close behavior, with optional history tracking in a PanelManager, an
 * optional open/close animation and sibling reordering. OpenPanel and ClosePanel raise OnOpen and
 * OnClose. When AddToHistory is set, they register the panel with the manager on open and report
 * it on close, which keeps the manager's history in step with IsPanelOpen. The manager is looked
 * up first among the parents, then through the static main instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Static;
using Microsoft.MixedReality.Toolkit.Input;

public class Panel : MonoBehaviour
{
    public bool IsPanelOpen;
    public bool AddToHistory;

    public UnityEvent OnOpen;
    public UnityEvent OnClose;
    public UnityEvent OnCancelEvent;
    public UnityEvent OnFocusEvent;
    public int PosToKeep;
    public bool ChangePos;
    public GameObject PanelGroup;

    public PanelManager PanelManager;

    public bool UsePlayAnim;
    public PlayAnim PlayAnimObject;

    public void SetState(bool state) {
        Debug.Log("Panel SetState is " + state);
        if (state) {
            OpenPanel();
        } else {
            ClosePanel();
        }
    }

    public void Toggle() {

        if (IsPanelOpen) {
            ClosePanel();
        } else {
            OpenPanel();
        }
    }

    public virtual void Start() {
        CheckSetPanelHistory();
        // The animation component is found or added only when UsePlayAnim is on and none was
        // assigned.
        if (PlayAnimObject == null && UsePlayAnim) {
            PlayAnimObject = this.transform.GetComponent<PlayAnim>();
            if(PlayAnimObject == null) {
                PlayAnimObject = this.transform.gameObject.AddComponent<PlayAnim>();
            }
        }
    }

    protected void CheckSetPanelHistory() {
        if (PanelManager == null) {
            // A PanelManager on a parent wins over the main instance, so a nested panel group
            // keeps its own history.
            PanelManager = GetComponentInParent<PanelManager>();
            if(PanelManager == null) {
                PanelManager = PanelManager.Instance;
            }
        }
    }

    public virtual void OpenPanel() {
        Debug.Log("OpenPanel() by " + this.name + " PanelManager : " + PanelManager);
        if(PanelManager == null) {
            CheckSetPanelHistory();
        }

        if (UsePlayAnim && PlayAnimObject != null) {
            PlayAnimObject.open();
        }

        if (ChangePos) {
            SetChieldIndexFromLast();
        }

        // OnOpen fires on every call, even when already open; the layout rebuild comes after it so
        // changes made by listeners are laid out at once.
        OnOpen.Invoke();
        ForceRebultUI();
        // The IsPanelOpen check keeps a repeated open from adding the same panel to the history
        // twice.
        if (AddToHistory && !IsPanelOpen && PanelManager != null) {
            PanelManager.AddPanelHistory(this);
        }
        IsPanelOpen = true;
    }

    public void OnFocus() {
        OnFocusEvent.Invoke();
    }

    public void ForceRebultUI() {
        RectTransform p = this.GetComponent<RectTransform>();
        if (p != null) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(p);
        }
    }

    public virtual void ClosePanel() {
        CheckSetPanelHistory();
        // Only an open, tracked panel is reported, so closing twice removes it from the history
        // once.
        if (AddToHistory && IsPanelOpen && PanelManager != null) {
            PanelManager.OnClosedPanel(this);
        } 
        if (UsePlayAnim && PlayAnimObject != null) {
            PlayAnimObject.Close();
        }

        // OnClose fires only on a real change from open to closed, while the close animation plays
        // on every call.
        if (IsPanelOpen) {
            OnClose.Invoke();
        }
        IsPanelOpen = false;
    }

    public void SetChieldIndexFromLast() {
        if (ChangePos) {
            Transform newPanel = (PanelGroup != null) ? PanelGroup.transform : this.transform;
            // Example: with 5 siblings and PosToKeep 1 the index becomes 4, the last slot;
            // PosToKeep 2 puts it just before the last.
            newPanel.SetSiblingIndex(newPanel.parent.childCount - PosToKeep);
        }
    }

    public void OnCancel() {//press cancel on panel -  when panel manager close a panel so you know the source
        OnCancelEvent.Invoke();
    }

    public void CallGA_SendWorkspace(string panelName) {
        if (ApplicationConfig.IsLoggedAsGuest) {
            // Guest sessions only: the active domain is logged instead of panelName whenever a
            // domain is set.
            string formattedPanelName = string.IsNullOrEmpty(ApplicationConfig.ActiveDomain) ? panelName : ApplicationConfig.ActiveDomain;
            GAmanager.SendLogEvent("General", "App Use", formattedPanelName);
        }
    }
}
