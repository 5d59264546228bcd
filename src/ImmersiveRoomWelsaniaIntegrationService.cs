using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

public class ImmersiveRoomWelsaniaIntegrationService : ScriptableSettings<ImmersiveRoomWelsaniaIntegrationService>
{
    [SerializeField] private ScriptableVariable<Transform> mainModelTransform;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<Transform> immersiveRoomSceneRootTransform;

    /// <summary>
    /// Treated as not WELSANIA when no digital twin is active.
    /// </summary>
    private bool IsWelsania => activeDigitalTwin.Value?.IsWelsania ?? false;

    public static bool IsMainModel(Transform transform)
    {
        var settings = LoadSettings();
        // In WELSANIA mode a direct child of the main model also counts as the main model.
        return settings.mainModelTransform.Value == transform
               || settings.IsWelsania && settings.mainModelTransform.Value == transform.parent;
    }

    public static Option<Transform> GetMainModelTransform()
    {
        var transform = LoadSettings().mainModelTransform.Value;

        // A destroyed or unset transform gives None.
        return transform != null
            ? transform
            : Option.None;
    }

    /// <summary>
    /// Only in WELSANIA mode is the transform's local position and Euler angles subtracted; otherwise
    /// the input is returned unchanged.
    /// </summary>
    public static (Vector3 position, Vector3 rotation) OffsetLocation((Vector3 position, Vector3 rotation) position, Transform transform)
    {
        var settings = LoadSettings();

        if (!settings.IsWelsania)
        {
            return position;
        }

        // Euler angles are subtracted per axis, so results can fall outside 0 to 360.
        return (position.position - transform.localPosition, position.rotation - transform.localEulerAngles);
    }

    protected override string GetDisplayName() => "Immersive Room WELSANIA Integration";
}
