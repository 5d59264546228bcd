using System;
using UnityEngine;

/// <summary>
/// Script for a context menu item.
/// </summary>
public class ContextMenuItemViewer : Viewer<ContextMenuItemData, ContextMenuEvents>
{
    #region Unity
    [SerializeField] private FrontlineButton backgroundButton = default;
    [SerializeField] private FrontlineIcon icon = default;
    [SerializeField] private FrontlineText textRef = default;
    #endregion Unity

    #region Variables
    private Action callback;
    #endregion Variables

    #region Methods

    #region Public Methods
	
    //Draw method to show the text and icon passed to it
    public override void Draw(ContextMenuItemData data)
    {
        textRef.text = data.Text?.Invoke();
        textRef.FontColor = data.ContentColor;
        textRef.ApplyStyle();
        callback = data.Callback;
        // A null IsDisabled leaves the button enabled.
        backgroundButton.interactable = data.IsDisabled == null || !data.IsDisabled.Invoke();

		//If icon is none deactivate icon object
        if (data.Icon == AppIcons.Type.None)
        {
            icon.gameObject.SetActive(false);
            return;
        }
		//Enable icon object and set the icon and icon color
        icon.gameObject.SetActive(true);
        // The icon is set one frame later because activating the object delays the icon asset
        // update, and a same-frame assignment would not show.
        this.In(1).Frames().Call(() =>
        {
            icon.Icon = data.Icon;
            icon.Color = data.IconColor;
            icon.ApplyStyle(); // force update of icon asset because enabling gameObject delays it
        });
    }

    #endregion Public Methods

    #region Protected Methods
	
    /// <summary>
    /// Method to initialize events of item when item is created
    /// Callbacks are done here. Also notifies that the context menu was clicked
    /// </summary>
    protected override void InitEvents()
    {
        //When background button is clicked call the event specified or log an error
		backgroundButton.clicked += () =>
        {
            // A throwing callback is only logged, so the menu still receives the clicked
            // notification and can close.
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            events.OnContextMenuClicked?.Invoke();
        };
    }

    #endregion Protected Methods

    #endregion Methods

}
