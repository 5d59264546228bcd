/// <summary>
/// A Theme that also carries a logo URL string.
/// </summary>
public class ThemeServerScheme : Theme {
    public string LogoUrl;
}
