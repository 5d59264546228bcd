/*
 * Adds the MonoBehaviour types found on ScriptsObject to every object with a MeshRenderer or
 * SkinnedMeshRenderer in the given hierarchies, first giving each a MeshCollider if it has no
 * collider. Components are added with default values rather than copied settings, and a type
 * already present is skipped.
 */
using System.Linq;
using EasyEditor;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class AddScriptsToMeshs : MonoBehaviour
    {
        public Transform[] ObjectsToAddTo;

        //Adds This Scripts to objects
        //Copies all the scripts from Unity Object to all the Mesh's objects.
        //Done for fast assemble extract
        public GameObject ScriptsObject;

        public void Add(GameObject gameObjectToStartFrom)
        {
            AddScript(gameObjectToStartFrom.transform);
        }

        /// <summary>
        /// Marked for the EasyEditor inspector; walks every root in ObjectsToAddTo.
        /// </summary>
        [Inspector]
        public void Add()
        {
            ObjectsToAddTo.ToList().ForEach(AddScript);
        }

        public void AddScript(Transform objectTransform)
        {
            if (objectTransform.GetComponent<MeshRenderer>() || objectTransform.GetComponent<SkinnedMeshRenderer>())
            {
                if (!objectTransform.GetComponent<Collider>())
                    objectTransform.gameObject.AddComponent<MeshCollider>();
                ScriptsObject.GetComponents<MonoBehaviour>().ToList().ForEach(script =>
                {
                    if (script != null && script.GetType() != typeof(Transform) &&
                        !objectTransform.GetComponent(script.GetType()))
                    {
                        objectTransform.gameObject.AddComponent(script.GetType());
                    }
                });
            }

            // Recurses into every child whether or not the current object has a renderer.
            foreach (Transform child in objectTransform)
            {
                AddScript(child);
            }
        }
    }
}
