using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    /// <summary>
    /// Loads a CAD model file (any format but ".welsania") into the scene through the CAD importer;
    /// the promise carries the importer's progress and settles with the model's root.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Data/Services/FL Model Processing Service")]
    public class FLModelProcessingService : ScriptableObject
    {
        public Promise<GameObject> LoadModel(string path)
        {
            var deferred = new Deferred<GameObject>();
            CADImporter.Import(path, deferred);
            return deferred.Promise;
        }
    }
}
