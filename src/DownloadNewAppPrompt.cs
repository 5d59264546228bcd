/*
 * A popup that stays across scene loads and opens its panel every time a scene finishes loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DownloadNewAppPrompt : PopupController
{
    protected static DownloadNewAppPrompt _instance;

    // Override for init
    protected virtual void Awake()
    {
        if (_instance == null)
        {
            // The first instance becomes the shared one; later copies destroy their own
            // GameObject.
            _instance = this;
        }
        else if (_instance != this)
        {

            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

    }

    protected void OnEnable()
    {
        // Hooked only while enabled, so a disabled popup does not reopen on scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    protected void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    protected void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        OpenPopup();
    }

}
