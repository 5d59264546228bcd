/*
 * When Start runs, it logs a warning that echo cancellation is iOS-only and then a confirmation
 * line; nothing else is configured.
 */
using UnityEngine;

public class EchoCancellationPluginWrapper : MonoBehaviour
{
    public static void EnableEchoCancellation()
    {
        Debug.LogWarning("Echo cancellation is only available on iOS devices.");
    }

    public void Start()
    {
        EnableEchoCancellation();
        Debug.Log("Activated EnableEchoCancellation");
    }
}

public class IOSRecordingSettingsWrapper
{
}
