using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Managers;
using UnityEngine;

/// <summary>
/// ScriptableObject service that reaches the twin scene's UIData: its main model, the object it
/// stands on, and the zero state that makes a model's parts interactable; with no UIData in the
/// scene every lookup yields None and every setup does nothing.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Services/UIDataIntegrationService")]
public class UIDataIntegrationServiceImplementation : UIDataIntegrationService
{
    public override Option<T> ValidateComponent<T>()
    {
        return GetTransform().Select(uiData => uiData.gameObject.GetOrAddComponent<T>());
    }

    public override void SetMainModel(GameObject model)
    {
        if (UIData.HasInstance && UIData.Instance.SceneData != null)
        {
            UIData.Instance.SceneData.MainModel = model;
        }
    }

    public override Option<GameObject> GetMainModel()
    {
        return UIData.GetMainModel();
    }

    /// <summary>
    /// The main model's zero state (added when it has none) takes in every part of the model.
    /// </summary>
    public override void SetUpMainModel()
    {
        GetMainModel().Do(model => model.GetOrAddComponent<ZeroStateManager>().RuntimeSetup());
    }

    public override void SetUpSpecificModel(GameObject model)
    {
        SetupSpecificModels(new[] { model });
    }

    /// <summary>
    /// The active zero state, else the main model's, takes in the parts of the given models.
    /// </summary>
    public override void SetupSpecificModels(IEnumerable<GameObject> models)
    {
        Option<ZeroStateManager> zeroState = ZeroStateManager.ActiveZeroStateManager != null
            ? ZeroStateManager.ActiveZeroStateManager
            : GetMainModel().Select(model => model.GetOrAddComponent<ZeroStateManager>());
        zeroState.Do(manager => manager.RuntimeSetup(models.Where(model => model != null).ToList()));
    }

    public override void SetWaitingForModelState(bool state)
    {
        UIData.SetWaitingForModelState(state);
    }

    public override Option<Transform> GetTransform()
    {
        return UIData.HasInstance ? UIData.Instance.transform : Option.None;
    }

    /// <summary>
    /// Moves the model's parts under the main model and drops the emptied root; the parts moved
    /// are returned (the model itself when there is no main model).
    /// </summary>
    public override IEnumerable<GameObject> ReduceToMainModel(GameObject model)
    {
        return GetMainModel().Match(main =>
        {
            List<GameObject> parts = model.transform.Cast<Transform>().Select(part => part.gameObject).ToList();
            parts.ForEach(part => part.transform.SetParent(main.transform, true));
            Destroy(model);
            return parts;
        }, () => new List<GameObject> { model });
    }
}
