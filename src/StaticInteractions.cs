using SELVEVIK.Data;
using SELVEVIK.Procedure;
using SELVEVIK.Static;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds a list of static interactions that the user may want to create, the list is later interpreted by the StationaryStepRuntime script
/// U have to set the ID of the interaction in order for StationaryStepRuntime to match them correctly
/// </summary>
public class StaticInteractions : MonoBehaviour
{
    /// <summary>
    /// Single scene instance; a second one logs an error and does not replace the first.
    /// </summary>
    public static StaticInteractions Instance;
    public List<StaticInteraction> StaticInteractionsList;

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Duplicated Singleton");
            return;
        }
        Instance = this;
    }

    private void OnDestroy()
    {
        // Clears the static reference even when a duplicate is destroyed, which drops the original
        // instance too.
        Instance = null;
    }

    /// <summary>
    /// Builds one child InteractiveIOUI object per configured interaction; StationaryStepRuntime
    /// matches them by ID.
    /// </summary>
    public List<InteractiveIOUI> AddStaticInteractions()
    {
        List<InteractiveIOUI> interactions = new();
        StaticInteractionsList.ForEach(interaction =>
        {
            // The object is created with the component type, so GetComponent finds it.
            InteractiveIOUI interactiveIOUI = new GameObject(interaction.name, typeof(InteractiveIOUI)).GetComponent<InteractiveIOUI>();
            if (interactiveIOUI == null)
            {
                return;
            }

            interactiveIOUI.transform.parent = transform;
            // Name and ID come from the entry; the project key comes from ApplicationConfig.
            interactiveIOUI.InteractiveIORef = new SELVEVIK.Data.InteractiveIO()
            {
                ActionName = interaction.name,
                InteractiveStepID = interaction.ID,
                ProjectRef = ApplicationConfig.ProjectKey
            };
            interactiveIOUI.OnActivate = interaction.OnActivate;
            interactiveIOUI.OnDeactivate = interaction.OnDeactivate;
            // Starts with an empty activator list for each interaction.
            interactiveIOUI.ActivatorObjects = new();
            interactions.Add(interactiveIOUI);
        });
        return interactions;
    }
}

[System.Serializable]
public class StaticInteraction
{
    public string name;
    /// <summary>
    /// Must be set for the interaction to be matched to its step.
    /// </summary>
    public string ID;
    public UnityEvent OnActivate;
    public UnityEvent OnDeactivate;
}
