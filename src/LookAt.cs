using SELVEVIK.Tools;

/// <summary>
/// Exposes SELVEVIK.Tools.LookAt under a global-namespace name.
/// </summary>
public class LookAt : SELVEVIK.Tools.LookAt
{
}
