/*
 * Abstract asset service over the active knowledge-base item. It renames the item and changes its
 * description and thumbnail. It reports the procedure name and description, publication state,
 * IsWELSANIA and item version, and reads or updates a background color.
 */
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.ScriptableData.Services
{
    public abstract class KnowledgeBaseIntegrationService : ScriptableObject
    {
        public abstract void ChangeDigitalTwinItemName(string newName);
        public abstract void ChangeDigitalTwinItemDescription(string newDescription);
        public abstract void ChangeDigitalTwinItemThumbnail(Texture2D newThumbnail);
        public abstract string GetActiveProcedureName(); 
        public abstract string GetActiveProcedureDescription(); 
        public abstract bool IsPublished(); 
        public abstract bool IsWELSANIA(); 
        public abstract string GetActiveItemVersion();
        public abstract Color GetBackgroundColor();
        public abstract void UpdateBackgroundColor(Color color);
    }
}
