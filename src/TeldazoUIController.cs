/// <summary>
/// FrontlineUIController under its former name, kept for the controllers that still derive from it.
/// </summary>
public abstract class TeldazoUIController : FrontlineUIController
{
}
