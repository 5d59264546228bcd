/*
 * Abstract asset service around a main model and its UI. It stores and returns the main model and
 * sets up that model or given ones. It also toggles a waiting-for-model state, validates
 * components and reduces a model to main-model objects.
 */
using SELVEVIK.FunctionalPatterns;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class UIDataIntegrationService : ScriptableObject
    {
        public abstract Option<T> ValidateComponent<T>() where T : Component;

        public abstract void SetMainModel(GameObject model);

        public abstract Option<GameObject> GetMainModel();

        public abstract void SetUpMainModel();

        public abstract void SetUpSpecificModel(GameObject model);

        public abstract void SetupSpecificModels(IEnumerable<GameObject> models);

        public abstract void SetWaitingForModelState(bool state);

        public abstract Option<Transform> GetTransform();

        public abstract IEnumerable<GameObject> ReduceToMainModel(GameObject model);
    }
}
