using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;

/// <summary>The login scene's sign-ins of a device that has no keyboard for the login page.</summary>
public static partial class Program
{
    /// <summary>
    /// The remote device login (the code the device shows, which a user signed in elsewhere
    /// confirms) listening to the login manager's device login event, and the headset's page that
    /// signs in with a scanned QR code and the user's PIN; the system announcements they speak
    /// through, with the speech manager those read.
    /// </summary>
    private static void AddLoginDevices(Transform loginUI, LoginManager loginManager)
    {
        var initDeviceLogin = SceneAsset<ScriptableEvent>("Init Device Login Event");
        Wire(loginManager, "initDeviceLoginEvent", new ScriptableEventInvoker(initDeviceLogin));

        var speech = new GameObject("Cloud TTS Manager").AddComponent<CloudTTSManager>();
        Assets(speech);
        Blank(speech, 0);
        Blank(new GameObject("System Audio Manager").AddComponent<SystemAudioManager>(), 0);

        GameObject deviceObject = Child("Device Login", loginUI, false);
        var device = deviceObject.AddComponent<RemoteDeviceLogin>();
        device.TextHolder = NewText("Code", deviceObject.transform);
        Wire(device, "activeWorkspace", SceneAsset<ScriptableVariable<Workspace>>("Active Workspace"));
        Wire(device, "initDeviceLoginEvent", new ScriptableEventListener(initDeviceLogin));
        deviceObject.SetActive(true);

        GameObject pinObject = Child("Pin Login", loginUI, false);
        var pin = pinObject.AddComponent<LoginQrPinController>();
        pin.FrontlineInfo = Child("Info", pinObject.transform);
        pin.Loader = Child("Loader", pinObject.transform, false);
        pin.HeaderText = NewText("Header", pinObject.transform);
        pin.ErrorText = NewText("Error", pinObject.transform);
        pin.VersionIdText = NewText("Version", pinObject.transform);
        pin.PinInput = NewInput("Pin", pinObject.transform);
        pin.PinInputMRTK = Child("Pin MRTK", pinObject.transform).AddComponent<MRTKTMPInputField>();
        Texts(pin.PinInputMRTK);
        pin.LoginButton = NewButton("Login", pinObject.transform);
        pin.RemoteLoginButton = NewButton("Remote Login", pinObject.transform);
        Wire(pin, "isXrMainUiLocked", SceneAsset<ScriptableVariable<bool>>("Is Xr Main Ui Locked"));
        pinObject.SetActive(true);
    }
}
