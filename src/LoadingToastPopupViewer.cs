/*
 * Shows a loading message, plus a cancel button and a click blocker only when an OnCancel handler
 * is already set when Draw runs, so events must be assigned before drawing for cancel to appear.
 * Pressing cancel calls that handler.
 */
using UnityEngine;

[System.Serializable]
public class LoadingToastPopupData
{
    public string Text;
}

[System.Serializable]
public class LoadingToastPopupEvents
{
    public System.Action OnCancel;
}

public class LoadingToastPopupViewer : Viewer<LoadingToastPopupData, LoadingToastPopupEvents>
{
    [SerializeField] private FrontlineText message;
    [SerializeField] private FrontlineButton cancelButton;
    [SerializeField] private GameObject clickBlocker;

    public override void Draw(LoadingToastPopupData data)
    {
        message.text = data.Text;

        cancelButton.gameObject.SetActive(events?.OnCancel != null);
        clickBlocker.gameObject.SetActive(events?.OnCancel != null);
    }

    protected override void InitEvents()
    {
        // Hook up the cancel button events
        cancelButton.clicked += () => { events.OnCancel?.Invoke(); };
    }
}
