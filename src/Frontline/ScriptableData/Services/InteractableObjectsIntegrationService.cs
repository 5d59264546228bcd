/*
 * Abstract asset service giving id-based access to interactable scene objects. It looks up
 * objects, names and ids, duplicates, deletes and selects them, lists materials and sets start
 * materials. Most lookups return Option values rather than bare results.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.ScriptableData.Services
{
    public abstract class InteractableObjectsIntegrationService : ScriptableObject
    {
        /// <summary>
        /// Returns null until other code assigns a different factory, so callers must handle a
        /// missing service.
        /// </summary>
        public static Func<InteractableObjectsIntegrationService> GetService = () => null; 
        public abstract Option<GameObject> GetGameObject(string id); 
        public abstract Option<string> GetName(string id); 
        public abstract Option<string> GetId(GameObject gameObject); 
        public abstract Option<List<GameObject>> GetGameObjects(IEnumerable<string> ids); 
        public abstract Option<List<string>> GetNames(IEnumerable<string> ids); 
        /// <summary>
        /// Unlike the lookups, this returns a plain List; keepOriginalName defaults to false.
        /// </summary>
        public abstract List<GameObject> DuplicateGameObjects(IEnumerable<string> ids, bool keepOriginalName = false);
        public abstract Option<GameObject> DeleteGameObjects(IEnumerable<string> ids);
        public abstract void RemoveInteractableObject(GameObject gameObject);
        public abstract Option<Dictionary<Material, List<string>>> GetAllMaterials();
        public abstract void SelectBySharedMesh(HashSet<Mesh> meshesToSelect);
        public abstract Option<List<GameObject>> GetSelectedParts();
        public abstract void SelectParts(IEnumerable<string> guids);
        public abstract Option<GameObject> GetMainModelGameObject();  
        public abstract Option<string> GetInteractableId(GameObject gameObject);  
        public abstract Option<IEnumerable<GameObject>> GetAllGameObjects(bool includeInactive = false); 
        public abstract bool HasInteractableObject(GameObject gameObject); 
        public abstract void SetStartMaterials(GameObject gameObject, Material[] materials);
    }
}
