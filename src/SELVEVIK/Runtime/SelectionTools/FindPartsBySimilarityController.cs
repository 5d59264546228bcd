/*
 * Selects every part that shares a mesh asset with any currently selected part. On Start the
 * controller connects FindPartsBySimilarity to a scriptable event. When the event fires, it reads
 * the selected parts' MeshFilters and passes their shared meshes as a set to the integration
 * service.
 */
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using UnityEngine;
using static SELVEVIK.FunctionalPatterns.Option;

namespace SELVEVIK.Runtime.SelectionTools
{
    public class FindPartsBySimilarityController : MonoBehaviour
    {
        #region Unity references
        
        // Inspector variables

        // Listener events
        [SerializeField] private ScriptableEventListener findPartsBySimilarityEvent;

        [SerializeField] private InteractableObjectsIntegrationService interactableObjectsIntegrationService;
        
        #endregion
            
        private void Start()
        {
            ScriptableDataUtils.Connect(findPartsBySimilarityEvent, this, FindPartsBySimilarity);
        }

        private void FindPartsBySimilarity()
        {
            interactableObjectsIntegrationService.GetSelectedParts().Do(selectedParts =>
            {
                // Parts without a MeshFilter are skipped, and duplicate meshes collapse in the
                // HashSet built below.
                var sharedMeshesInSelection = selectedParts
                    .Select(obj => obj.GetComponent<MeshFilter>())
                    .Where(mf => mf != null)
                    .Select(mf => mf.sharedMesh);
                
                interactableObjectsIntegrationService.SelectBySharedMesh(new System.Collections.Generic.HashSet<Mesh>(sharedMeshesInSelection));
            });
        }
    }
}
