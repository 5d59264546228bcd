/// <summary>
/// FrontlineText under its former name, kept for the views that still reference it.
/// </summary>
public class TeldazoText : FrontlineText
{
}
