/// <summary>
/// FrontlineImage under its former name, kept for the views that still reference it.
/// </summary>
public class TeldazoImage : FrontlineImage
{
}
