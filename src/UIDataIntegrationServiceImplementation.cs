using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Managers;
using UnityEngine;

/// <summary>
/// Scriptable service over the scene's UIData: its main model, and setting up a model's parts (an
/// InteractableObject on each, ids for new ones, colliders and start materials) through the main
/// model's ZeroStateManager.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Services/UIData Integration Service")]
public class UIDataIntegrationServiceImplementation : Frontline.ScriptableData.UIDataIntegrationService
{
    /// <summary>
    /// The component of the UIData's object, None when there is no UIData or no such component.
    /// </summary>
    public override Option<T> ValidateComponent<T>()
    {
        T component = UIData.HasInstance ? UIData.Instance.GetComponent<T>() : null;
        if (component == null)
        {
            return Option.None;
        }
        return component;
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

    public override void SetUpMainModel()
    {
        GetMainModel().Do(SetUpSpecificModel);
    }

    /// <summary>
    /// Sets the model's parts up with the main model's ZeroStateManager, so they reset with the rest
    /// of the twin; parts whose id was cleared get new ones.
    /// </summary>
    public override void SetUpSpecificModel(GameObject model)
    {
        GetMainModel().Do(mainModel => mainModel.AddOrGetComponent<ZeroStateManager>().RuntimeSetup(model));
    }

    public override void SetupSpecificModels(IEnumerable<GameObject> models)
    {
        foreach (GameObject model in models)
        {
            SetUpSpecificModel(model);
        }
    }

    public override void SetWaitingForModelState(bool state)
    {
        UIData.SetWaitingForModelState(state);
    }

    public override Option<Transform> GetTransform()
    {
        if (!UIData.HasInstance)
        {
            return Option.None;
        }
        return UIData.Instance.transform;
    }

    /// <summary>
    /// The model's objects that lie under the main model.
    /// </summary>
    public override IEnumerable<GameObject> ReduceToMainModel(GameObject model)
    {
        return GetMainModel()
            .Select(mainModel => model.GetComponentsInChildren<Transform>(true)
                .Where(part => part.IsChildOf(mainModel.transform))
                .Select(part => part.gameObject))
            .Reduce(() => Enumerable.Empty<GameObject>());
    }
}
