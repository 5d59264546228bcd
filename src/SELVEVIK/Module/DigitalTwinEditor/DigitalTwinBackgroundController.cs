/*
 * Keeps the digital twin background color in step between a shared color variable and the
 * knowledge base integration service. When the open flag becomes true, the service's stored color
 * is loaded into the variable. Every change to the variable is then sent back to the service
 * through UpdateBackgroundColor.
 */
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class DigitalTwinBackgroundController : MonoBehaviour
    {
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Color> activeDigitalTwinBackgroundColor;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
        
        [Header("Dependencies")]
        [SerializeField] private KnowledgeBaseIntegrationService knowledgeBaseIntegrationService;
        
        private void Awake()
        {
            // Both subscriptions are made in Awake, so they exist before any Start method runs.
            activeDigitalTwinBackgroundColor.Connect<Color>(this, OnBackgroundColorChanged);
            isDigitalTwinOpen.Connect<bool>(this, OnDigitalTwinOpenChanged);
        }

        private void OnDigitalTwinOpenChanged(bool state)
        {
            // A false state, such as when the twin closes, leaves the color variable as it is.
            if (state)
            {
                activeDigitalTwinBackgroundColor.Value = knowledgeBaseIntegrationService.GetBackgroundColor();
            }
        }

        private void OnBackgroundColorChanged(Color color)
        {
            knowledgeBaseIntegrationService.UpdateBackgroundColor(color);
        }
    }
}
