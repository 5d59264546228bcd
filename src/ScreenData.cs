/*
 * Caches screen metrics into static properties when the asset is enabled or UpdateScreenData is
 * called, so any code can read them without an instance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/General/Screen Data")]
[DefaultExecutionOrder(-800)]
public class ScreenData : ScriptableObject
{
    public static float screenWidth { get; private set; }
    public static float screenHeight { get; private set; }
    public static float diagonalInches { get; private set; }
    public static float aspectRation { get; private set; }
    public static float dpi { get; private set; }

    private void OnEnable() => UpdateScreenData();

    public void UpdateScreenData()
    {
        dpi = Screen.dpi;
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // The pixel diagonal divided by dots per inch gives inches: 1920x1080 at 96 dpi gives
        // about 2202.9 / 96, or 22.9. Screen.dpi is 0 when unknown, which makes this infinite.
        diagonalInches = Mathf.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight) / dpi;
        // The longer side over the shorter keeps the ratio at least 1 in either orientation:
        // 1920x1080 gives about 1.78.
        aspectRation = Mathf.Max(screenWidth, screenHeight) / Mathf.Min(screenWidth, screenHeight);
    }
}
