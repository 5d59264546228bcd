/*
 * Shows the create-digital-twin button only when the active project allows it, and makes the
 * button non-interactable while a project is being fetched. A click raises the request event that
 * the creation controller handles.
 */
using SELVEVIK.Data.Users;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinCreationViewer: MonoBehaviour
    {
        #region Serialized Fields
        [Header("UI Elements")]
        [SerializeField] private FrontlineButton createDigitalTwinButton;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Project> activeProject;
        [SerializeField] private ScriptableVariable<AppUser> activeUser;
        [SerializeField] private ScriptableVariable<bool> supportDigitalTwinCreation;

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener onFetchingProjectStart;
        [SerializeField] private ScriptableEventListener onFetchingProjectEnd;
        [SerializeField] private ScriptableEventInvoker requestDigitalTwinCreationEvent;

        #endregion
        
        #region Mono Behaviour Methods
        private void Awake()
        {
            InitEvents();
            createDigitalTwinButton.clicked += () => requestDigitalTwinCreationEvent.Invoke();
            // Hidden from the start; it becomes visible only when the activeProject handler runs
            // and CanCreateDigitalTwin returns true.
            createDigitalTwinButton.gameObject.SetActive(false);
        }
        #endregion

        #region Custom Methods

        private void InitEvents()
        {
            activeProject.Connect(this, project =>
            {
                createDigitalTwinButton.gameObject.SetActive(CanCreateDigitalTwin(project));
            });
            
            // These two handlers change only whether the button can be clicked, never whether it
            // is shown.
            onFetchingProjectStart.Connect(this, () => createDigitalTwinButton.interactable = false);
            
            onFetchingProjectEnd.Connect(this, () =>
            {
                createDigitalTwinButton.interactable = true;
            });
        }

        private bool CanCreateDigitalTwin(Project project)
        {
            // All four conditions must hold. A null project or an empty project name hides the
            // button even when the user has permission and support is enabled.
            return project != null && !project.ProjectName.IsNullOrEmpty() && PermissionsManager.CanCreateItems() && supportDigitalTwinCreation.Value;
        }
        #endregion
    }
}
