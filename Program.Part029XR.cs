using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The start's objects of part 029 T-Z's headset pages and procedure viewers.</summary>
public static partial class Program
{
    /// <summary>
    /// Part 029 T-Z, the headset's shell in the main menu (XRTopBarViewer, XRRemoteSupportPageViewer,
    /// XRImmersiveRoomLobbyRedirect, XRProcedureNodeViewer, XRProcedureMediaPanelViewer,
    /// XRProcedureNodePopupViewer, XRProcedureSettingsViewer): the top bar the pages draw (its pin,
    /// settings and home are toggles), the remote-support page shown with its page, which also
    /// brings the lobby page up when the immersive room's lobby opens, and, beside the 2D step
    /// panel, the headset's step panel (its typed value's placeholder), media panel, warning popup
    /// and procedure settings (the show-model and read-aloud buttons are toggles).
    /// </summary>
    private static void AddPart029XRMainMenuObjects(Canvas canvas)
    {
        var bar = Add<XRTopBarViewer>(canvas.gameObject, "XR Top Bar");
        Part<Microsoft.MixedReality.Toolkit.UI.ObjectManipulator>(bar, "objectManipulator");
        foreach (string toggle in new[] { "pinButton", "settingsButton", "homeButton" })
        {
            Part<FrontlineButton>(bar, toggle).isToggle = true;
        }

        GameObject remoteSupport = Child("XR Remote Support Page", canvas.transform);
        var visibility = remoteSupport.AddComponent<Frontline.PagesSystem.PageVisibilityViewer>();
        Wire(visibility, "myPages", new List<SELVEVIK.Data.Page> { Asset<SELVEVIK.Data.Page>("remoteSupportPage") });
        Wire(visibility, "content", Child("Content", remoteSupport.transform, false).transform);
        remoteSupport.AddComponent<XRRemoteSupportPageViewer>();
        remoteSupport.AddComponent<XRImmersiveRoomLobbyRedirect>();

        var step = Add<XRProcedureNodeViewer>(canvas.gameObject, "XR Procedure Node");
        Part<PictureTaker>(step, "pictureTaker");
        // Both step panels' typed value shows its hint in the field's placeholder (the 2D panel's
        // threw on a typed step without one, stopping the step's other listeners).
        foreach (MonoBehaviour panel in new MonoBehaviour[] { step, Object.FindObjectOfType<ProcedureNodeViewer>(true) })
        {
            Part<FrontlineInputField>(panel, "userInputField");
        }
        Add<XRProcedureMediaPanelViewer>(canvas.gameObject, "XR Procedure Media Panel");
        Add<XRProcedureNodePopupViewer>(canvas.gameObject, "XR Procedure Node Popup");
        var settings = Add<XRProcedureSettingsViewer>(canvas.gameObject, "XR Procedure Settings");
        foreach (string toggle in new[] { "showModelButton", "toggleTextToSpeechButton" })
        {
            Part<FrontlineButton>(settings, toggle).isToggle = true;
        }
    }
}
