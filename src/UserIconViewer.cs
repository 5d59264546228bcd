/*
 * Draws a user's avatar as a colored circle with initials, or as a downloaded image, plus an
 * optional online-status dot with a hover tooltip. Guests get the palette's background and a guest
 * icon when they have no initials, and drawing stops there. For other users the initials are drawn
 * first, then the image is loaded from the URL and replaces them when it arrives.
 * UpdateStatusIndication sets tooltipText, which OnPointerEnter reads to show the tooltip.
 */
using SELVEVIK.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserIconViewer : Viewer<UserIconData, NoEvents>, IPointerEnterHandler
{
    [SerializeField]
    private FrontlineCustomImage background;
    [SerializeField]
    private FrontlineImage guestIcon;
    [SerializeField]
    private FrontlineText initials;
    [SerializeField]
    private FrontlineCustomImage onlineStatusIndication;
    [SerializeField]
    private float secondsBeforeTooltip = 0.5f;
    private RectTransform rectTransform;
    private string tooltipText;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public override void Draw(UserIconData data)
    {
        background.color = data.BackgroundColor;
        // The guest icon appears only for a guest with no initials; a guest with initials shows
        // the letters.
        guestIcon.gameObject.SetActive(data.IsGuest && string.IsNullOrEmpty(data.Initials));
        initials.text = data.Initials;

        if (data.IsGuest)
        {
            background.color = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.UserIconBackgroundNormal).Normal.Color;
            background.sprite = null;

            if (string.IsNullOrEmpty(data.Initials))
            {
                initials.gameObject.SetActive(false);
            }
            // Guests return before the avatar load and the status update, so the dot and tooltip
            // keep whatever the last draw set.
            return;
        }

        // Initials are drawn first so something shows while the image loads or if it fails. This
        // also reactivates initials hidden by an earlier draw.
        DrawBackgroundAndInitials(data.Initials, data.BackgroundColor);
        TryToDrawAvatarIcon(data.IconUrl, data.UserId, data.Initials, data.BackgroundColor, data.ChangeUrlCallback);
        UpdateStatusIndication(data);
    }

    private void UpdateStatusIndication(UserIconData data)
    {
        onlineStatusIndication.gameObject.SetActive(data.HasOnlineIndication);
        onlineStatusIndication.color = data.OnlineStatusColor;
        // The tooltip is "Active" or "Away" only with an online indication; otherwise it is null
        // and hovering shows nothing.
        tooltipText = (data.HasOnlineIndication) ? ((data.IsOnline) ? "Active" : "Away") : null;
    }

    private void TryToDrawAvatarIcon(string url, string userId, string userInitials, Color color, Action<string> changeUrlCallback)
    {
        // Without a valid icon URL, the initials drawn just before stay in place.
        if (!url.IsValidIconUrl()) return;

        Functions.LoadImageFromUrl(url, (result) =>
        {
            // A null sprite means the load failed, so the initials and color are drawn again.
            if (result.Item1 == null)
            {
                DrawBackgroundAndInitials(userInitials, color);
                return;
            }

            // A white tint shows the sprite's own colors unchanged.
            background.color = Color.white;
            background.sprite = result.Item1;
            initials.gameObject.SetActive(false);
            // Reports the second part of the load result back to the caller, if a callback was
            // given.
            changeUrlCallback?.Invoke(result.Item2);
        }, null, 256, true);
    }

    private void DrawBackgroundAndInitials(string text, Color backgroundColor)
    {
        background.sprite = null;
        background.color = backgroundColor;
        initials.gameObject.SetActive(true);
        initials.text = text;
    }

    protected override void InitEvents()
    {
    }

    public override NoEvents GetEvents()
    {
        return default;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Does nothing for null or empty text, which covers all guests and users without an online
        // indication.
        if (string.IsNullOrEmpty(tooltipText)) return;

        FrontlineToolTipManager.Show(tooltipText, rectTransform, secondsBeforeTooltip, ToolTipData.Direction.Auto, false);
    }
}
