/*
 * Abstract asset that declares how parts, addressed by string ID, are grayed out, highlighted,
 * passed to ReversePartMaterials and checked for selection. Subclasses supply the behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace  Frontline.ScriptableData
{
    public abstract class InteractableObjectMaterialService: ScriptableObject
    {
        public abstract void GrayOutPart(string interactableID);

        public abstract void ReversePartMaterials(string interactableID);

        public abstract bool IsPartSelected(string partID);

        public abstract void HighLightPart(string interactableID);

        /// <summary>
        /// Registration and unregistration each come in two overloads, one taking IDs and one
        /// taking GameObjects.
        /// </summary>
        public abstract void RegisterMaterialsToMaterialEditor(IEnumerable<string> ids);

        public abstract void RegisterMaterialsToMaterialEditor(IEnumerable<GameObject> gameObjects);


        public abstract void UnregisterMaterialsToMaterialEditor(IEnumerable<string> ids);

        public abstract void UnregisterMaterialsToMaterialEditor(IEnumerable<GameObject> gameObjects);

    }

}
