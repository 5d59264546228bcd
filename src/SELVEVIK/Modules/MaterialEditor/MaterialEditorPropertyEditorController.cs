/*
 * Turns edit requests into onMaterialEditEvent calls that carry standard material data. A request
 * by ID resolves the ID through the local and workspace dictionaries and keeps only standard data.
 * A request from a UI selection first finds the data that owns the selected Material, following a
 * workspace reference to its standard material. If the Material is not found, it falls back to the
 * workspace dictionary by Guid and shows a toast when nothing fits. Subscriptions are made in
 * Awake and dropped in OnDestroy, so they stay active while the component is disabled.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using MaterialUI;
using UnityEngine;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorPropertyEditorController : MonoBehaviour
    {
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> materialDataDictionary;
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;
        [SerializeField]
        private ScriptableVariable<Dictionary<Material, LocalMaterialData>> materialToMaterialDataDictionary;
        [SerializeField]
        private ScriptableEventInvoker<LocalStandardMaterialData> onMaterialEditEvent;
        [SerializeField]
        private ScriptableEventListener<LocalUIMaterialData> requestMaterialEditEvent;
        [SerializeField]
        private ScriptableEventListener<string> requestMaterialEditByIDEvent;

        private void Awake()
        {
            requestMaterialEditByIDEvent += EditMaterialEvent;
            requestMaterialEditEvent += EditMaterialByUIEvent;
        }

        private void OnDestroy()
        {
            requestMaterialEditByIDEvent -= EditMaterialEvent;
            requestMaterialEditEvent -= EditMaterialByUIEvent;
        }

        #region GetMaterials

        private Option<LocalMaterialData> GetMaterial(string materialID)
        {
            return MaterialEditorUtilities.GetLocalOrWorkspaceMaterial(materialDataDictionary.Value,
                workSpaceMaterialDataDictionary.Value, materialID);
        }

        /// <summary>
        /// Empty when the ID is unknown, or when it resolves to data that is not standard.
        /// </summary>
        private Option<LocalStandardMaterialData> GetLocalStandardMaterialData(string materialID)
        {
            return GetMaterial(materialID)
                .Where(material => material is LocalStandardMaterialData)
                .Select(material => material as LocalStandardMaterialData);
        }

        #endregion

        private void EditMaterialByUIEvent(LocalUIMaterialData uiMaterialData)
        {
            materialToMaterialDataDictionary.Value
                .LookUp(uiMaterialData.material)
                .Match(EditPropertyWindowByMaterial, LookInWorkspaceMaterials(uiMaterialData));
        }

        /// <summary>
        /// This is returned as a deferred action because Match takes the no-match branch as an
        /// Action. The workspace lookup therefore runs only when the Material is missing from the
        /// reverse map.
        /// </summary>
        private System.Action LookInWorkspaceMaterials(LocalUIMaterialData uiMaterialData)
        {
            return () =>
            {
                // A non-standard workspace entry is treated as missing and shows the notice.
                workSpaceMaterialDataDictionary.Value.LookUp(uiMaterialData.Guid)
                    .Where(data => data is LocalStandardMaterialData)
                    .Select(data => data as LocalStandardMaterialData)
                    .Match(onMaterialEditEvent.Invoke, ShowErrorMessage(uiMaterialData));
            };
        }

        /// <summary>
        /// Count is the number of distinct Materials in the selection. Two or more, or zero, gives
        /// the mixed-materials message, and exactly one gives the other message; either shows for 2
        /// seconds.
        /// </summary>
        private System.Action ShowErrorMessage(LocalUIMaterialData uiMaterialData)
        {
            return () => ToastManager.ShowInstantly(uiMaterialData.parts.Count != 1
                    ? "Can't edit mixed materials at once"
                    : "Can't edit materials that were not created here",
                2f);
        }

        /// <summary>
        /// No event is raised and no message is shown in two cases: the data is neither standard
        /// nor a workspace reference, or it is a reference whose workspace ID does not resolve to
        /// standard data.
        /// </summary>
        private void EditPropertyWindowByMaterial(LocalMaterialData material)
        {
            if (material is LocalStandardMaterialData localStandardMaterialData)
            {
                onMaterialEditEvent.Invoke(localStandardMaterialData);
                return;
            }

            if (material is LocalWorkspaceMaterialData localWorkspaceMaterialData)
            {
                GetLocalStandardMaterialData(localWorkspaceMaterialData.workspaceMaterialID)
                    .Do(localStandardMaterialData => onMaterialEditEvent.Invoke(localStandardMaterialData));
            }
        }

        private void EditMaterialEvent(string guid)
        {
            GetLocalStandardMaterialData(guid)
                .Do(material => onMaterialEditEvent.Invoke(material));
        }
    }
}
