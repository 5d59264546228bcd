/*
 * Reads and edits the active digital twin held in activeDigitalTwin on behalf of the base
 * integration service. Every getter falls back to an empty string, false or white when no twin is
 * active, and every setter does nothing then. UpdateBackgroundColor also applies the color to the
 * scene's skybox and fog.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Knowledge Base Integration Service")]
public class KnowledgeBaseIntegrationService : Frontline.ScriptableData.Services.KnowledgeBaseIntegrationService
{
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;

    public override void ChangeDigitalTwinItemName(string newName)
    {
        if (activeDigitalTwin.Value == null)
            return;
        
        activeDigitalTwin.Value.ProcedureName = newName;
    }

    public override void ChangeDigitalTwinItemDescription(string newDescription)
    {
        if (activeDigitalTwin.Value == null)
            return;
        
        activeDigitalTwin.Value.ProcedureDescription = newDescription;
    }

    public override void ChangeDigitalTwinItemThumbnail(Texture2D newThumbnail)
    {
        if (activeDigitalTwin.Value == null)
            return;
        
        // Only the texture's name is stored as the cover image, not its pixels.
        activeDigitalTwin.Value.coverImg = newThumbnail.name;
    }

    public override string GetActiveProcedureName()
    {
        return activeDigitalTwin.Value == null ? string.Empty : activeDigitalTwin.Value.ProcedureName;
    }
    
    public override bool IsWELSANIA()
    {
        // True only when the active twin has a WELSANIA value.
        return activeDigitalTwin.Value != null && activeDigitalTwin.Value.WELSANIA != null;
    }

    public override string GetActiveProcedureDescription()
    {
        return activeDigitalTwin.Value == null ? string.Empty : activeDigitalTwin.Value.ProcedureDescription;
    }

    public override bool IsPublished()
    {
        return activeDigitalTwin.Value != null &&
               activeDigitalTwin.Value.IsPublished;
    }

    public override string GetActiveItemVersion()
    {
        if (activeDigitalTwin == null || activeDigitalTwin.Value == null)
        {
            return string.Empty;
        }
        return activeDigitalTwin.Value.CurrentVersion;
    }

    public override Color GetBackgroundColor()
    {
        if (activeDigitalTwin?.Value?.ThreeDSettings?.BackgroundColor == null)
        {
            return Color.white;
        }
        
        // The color is stored as an RGB Vector3, and the three-argument Color constructor sets
        // alpha to 1. Example: a stored (0.2, 0.4, 0.6) returns Color(0.2, 0.4, 0.6, 1).
        var vector3 = activeDigitalTwin.Value.ThreeDSettings.BackgroundColor.Value;
        return new Color(vector3.x, vector3.y, vector3.z);
    }
    
    public override void UpdateBackgroundColor(Color color)
    {
        if (RenderSettings.skybox == null)
        {
            // When there is no skybox, a new material using the "Skybox/Panoramic" shader is
            // created so the tint below has a target.
            RenderSettings.skybox = new Material(Shader.Find("Skybox/Panoramic"));
        }
    
        // The scene is always tinted, even with no active twin. The color is saved to the twin
        // only when one is active and has 3D settings.
        RenderSettings.skybox.SetColor("_Color", color);
        RenderSettings.fogColor = color;
        
        if (activeDigitalTwin.Value == null || activeDigitalTwin.Value.ThreeDSettings == null)
            return;
    
        // Alpha is dropped here, so a color read back by GetBackgroundColor is always opaque.
        activeDigitalTwin.Value.ThreeDSettings.BackgroundColor = 
            new Vector3(color.r, color.g, color.b);
    }
}
