/*
 * Shows one translated line with the speaker's icon, which is shown or hidden per line.
 */
using TMPro;
using UnityEngine;

public class TranslationLineViewer : Viewer<TranslationLineData, NoEvents>
{
	[SerializeField]
	private FrontlineText translationText;
	[SerializeField]
	private UserIconViewer userIconViewer;

	private string userId;

	public override void Draw(TranslationLineData data)
	{
		translationText.text = data.translation;
		userIconViewer.gameObject.SetActive(data.ShowUserIcon);

		// The icon is redrawn only when the user id differs from the last one drawn, so
		// consecutive lines from one speaker skip the icon draw. Hidden lines leave the remembered
		// id unchanged.
		if (data.ShowUserIcon && data.userIconData.UserId != userId)
		{
			userIconViewer.Draw(data.userIconData);
			userId = data.userIconData.UserId;
		}
	}

	protected override void InitEvents()
	{
	}

	public override NoEvents GetEvents()
	{
		return NoEvents.NONE;
	}
}
