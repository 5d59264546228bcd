/*
 * Abstract asset service that imports models from DigitalTwinCreationData. It either returns a
 * Promise of GameObjects or completes a supplied Deferred asynchronously.
 */
using Cysharp.Threading.Tasks;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class ModelImportService : ScriptableObject
    {
        public abstract Promise<IEnumerable<GameObject>> ImportModels(DigitalTwinCreationData data);
        public abstract UniTask ImportModel(DigitalTwinCreationData data, Deferred<IEnumerable<GameObject>> deferred);
    }
}
