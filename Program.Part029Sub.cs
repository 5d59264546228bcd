using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;

/// <summary>
/// The objects the jobs of part 029's subfolders run on, in the scenes the start builds: each
/// scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the immersive room settings form (its viewer with the time fields, and the
    /// controller that fills it from the room and writes the room back).
    /// </summary>
    private static void AddPart029SubMainMenuObjects(Canvas canvas)
    {
        Add<ImmersiveRoomSettingsPanelController>(new GameObject("Immersive Room Settings"));
        GameObject form = Child("Immersive Room Settings Panel", canvas.transform, false);
        var viewer = form.AddComponent<ImmersiveRoomSettingsPanelViewer>();
        Part<DropdownInputField>(viewer, "startTimeDropdown");
        Part<DropdownInputField>(viewer, "endTimeDropdown");
        Part<FrontlineDropdown>(viewer, "requireAdmissionDropdown").captionText = Child("Caption", form.transform).AddComponent<TMPro.TextMeshProUGUI>();
        form.SetActive(true);
    }
}
