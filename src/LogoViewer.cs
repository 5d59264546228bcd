using UnityEngine;

public class LogoViewer : MonoBehaviour
{
    [SerializeField]
    private TeldazoIcon icon;

    [SerializeField]
    private TeldazoText applicationName;

    // Start is called before the first frame update
    void Start()
    {
        // The logo always shows the same icon; only the name comes from the theme.
        icon.Icon = AppIcons.Type.Logo;
        icon.ApplyStyle();
        applicationName.text = UIThemeManager.GetApplicationName();
    }
}
