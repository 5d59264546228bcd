/*
 * Keeps one persistent instance that manages the window. At startup it resizes the window, then
 * restores the size and full-screen flag saved to PlayerPrefs on quit; Alt+Enter or F11 toggles
 * full screen. Statics hold the first display resolution seen, stored portrait-first, and the
 * window size at the last Awake.
 */
using SELVEVIK.FunctionalPatterns;
using System.Collections;
using UnityEngine;
using Screen = UnityEngine.Screen;


public class ResolutionController : MonoBehaviour
{
    private static Option<Resolution> originalResolution = Option<Resolution>.None;
    private static Vector2Int previousResolution;
    static ResolutionController _instance = null;

    private bool altEnter;
    private bool f11;
    private static bool IsPortrait => Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;

    /// <summary>
    /// The stored resolution has width no larger than height; outside portrait the two are swapped,
    /// e.g. 1080×1920 becomes 1920×1080.
    /// </summary>
    private static Option<Resolution> GetOriginalResolution() =>
        Option.Select(originalResolution, res =>
            IsPortrait
                ? res
                : new Resolution { width = res.height, height = res.width });

    private void Awake()
    {
        // Only the first Awake in the process records a resolution, and later ones keep it.
        originalResolution = originalResolution.Match(res => res, SetOriginalResolution);
        previousResolution = new Vector2Int(Screen.width, Screen.height);
    }

    private IEnumerator Start()
    {
        // Only the first instance is kept across scene loads; later ones destroy their own object.
        if (_instance == null)
        {
            _instance = this;
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // After one frame, the window is set 300 pixels smaller than the display in each
        // direction. LoadWindowState then applies the saved size, defaulting to 800×600 windowed.
        yield return null;
        Screen.fullScreenMode = FullScreenMode.MaximizedWindow;
        Screen.SetResolution(Screen.currentResolution.width - 300, Screen.currentResolution.height - 300, true);
        Screen.fullScreen = false;
        LoadWindowState();
    }

    private Resolution SetOriginalResolution()
    {
        var width = Mathf.Min(Screen.currentResolution.width, Screen.currentResolution.height);
        var height = Mathf.Max(Screen.currentResolution.width, Screen.currentResolution.height);
        return new Resolution { width = width, height = height };
    }

    private static void SetMobileFullscreen()
    {
        Screen.fullScreen = true;
        ScreenBars.statusBarVisible = false;

        // Halves both sides of the orientation-adjusted resolution, e.g. 1920×1080 gives 960×540.
        // Nothing is set when no resolution was recorded.
        Option.Do(GetOriginalResolution(), res => Screen.SetResolution(res.width / 2, res.height / 2, true));
    }

    private void Update()
    {
        //"Alt + Enter or F11" should toggle Screen.fullScreen
        altEnter = Input.GetKeyDown(KeyCode.Return) && Input.GetKey(KeyCode.LeftAlt);
        f11 = Input.GetKeyDown(KeyCode.F11);
        if (altEnter || f11)
            ToggleFullScreen(!Screen.fullScreen);
    }

    private static void ToggleFullScreen(bool state)
    {
        if (state)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            var toast = MaterialUI.ToastManager.ShowInstantly("Press F11 to exit full screen",5);
        }
        else
        {
            // Leaving full screen restores the size recorded in Awake, not the last windowed size.
            Screen.SetResolution(previousResolution.x, previousResolution.y, false);
        }

        Screen.fullScreen = state;
    }

    private void SaveWindowState()
    {
        PlayerPrefs.SetInt("IsFullScreen", Screen.fullScreen ? 1 : 0);
        PlayerPrefs.SetInt("ResolutionWidth", Screen.width);
        PlayerPrefs.SetInt("ResolutionHeight", Screen.height);
    }

    private void LoadWindowState()
    {
        var isFullScreen = PlayerPrefs.GetInt("IsFullScreen", 0) == 1;
        var width = PlayerPrefs.GetInt("ResolutionWidth", 800);
        var height = PlayerPrefs.GetInt("ResolutionHeight", 600);

        Screen.SetResolution(width, height, isFullScreen);
    }

    private void OnApplicationQuit()
    {
        SaveWindowState();
    }
}
