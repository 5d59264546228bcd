using SELVEVIK.Static;
using System;
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;


public class ScreenshotTool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.P) ||
            (((Input.GetKeyUp(KeyCode.I) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))))
        {
            // Writes next to the data folder, one level up.
            var dataPath = Application.dataPath + "/..//";
            var now = DateTime.Now;
            // Names include only day, minutes and seconds, so captures in the same second
            // overwrite each other.
            var fileName = $"Screenshot{now.ToString("yyyy MMMM dd mm ss")}.jpg";
            var filePath = dataPath + fileName;
            ScreenCapture.CaptureScreenshot(filePath);

            MaterialUI.SnackbarManager.Show($"Screenshot Saved", "Open", () =>
            {
                // Opens the file with the system's default handler.
                Process.Start(filePath);
            });
        }
    }
}
