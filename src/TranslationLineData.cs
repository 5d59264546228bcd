/// <summary>
/// Data for one translated line, optionally shown with the speaker's user icon.
/// </summary>
public class TranslationLineData
{
	public UserIconData userIconData;
	public string translation;
	public bool ShowUserIcon;
}
