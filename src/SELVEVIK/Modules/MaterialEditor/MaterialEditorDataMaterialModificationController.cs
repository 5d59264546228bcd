/*
 * Applies rename requests and edits to standard-material colour, metallic, smoothness and emission
 * intensity to materials looked up across the local and workspace dictionaries. A committed change
 * runs through an undoable command, and its undo writes back the old value and then the earlier
 * IsDirty state. A change flagged as a preview is written at once, with no command and without
 * marking the material dirty. After every property write, a thumbnail refresh is requested for
 * that material. The handlers are attached in Start and removed in OnDestroy, so they stay
 * attached while the object is disabled.
 */
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Data.MaterialEditor;
using System.Collections.Generic;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialEditorDataMaterialModificationController: MonoBehaviour
    {
        /// <summary>
        /// Used in place of a name that is null, empty or only whitespace.
        /// </summary>
        private const string DEFAULT_MATERIAL_NAME = "Default";
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> materialDataDictionary;
        [SerializeField]
        private ScriptableVariable<Dictionary<string, LocalMaterialData>> workSpaceMaterialDataDictionary;

        /// <summary>
        /// The payload is (materialID, newName), as OnRenameMaterial receives it.
        /// </summary>
        [SerializeField]
        private ScriptableEventListener<string, string> renameMaterialEvent;
        [SerializeField]
        private ScriptableEventListener<StandardMaterialPropertyChangeData> setStandardMaterialColorEvent;
        [SerializeField]
        private ScriptableEventListener<StandardMaterialPropertyChangeData> setStandardMaterialMetallicEvent;
        [SerializeField]
        private ScriptableEventListener<StandardMaterialPropertyChangeData> setStandardMaterialSmoothnessEvent;
        [SerializeField] 
        private ScriptableEventListener<StandardMaterialPropertyChangeData> setStandardMaterialEmissionIntensityEvent;
        /// <summary>
        /// Always raised with a one-element list holding the edited material's Unity Material.
        /// </summary>
        [SerializeField]
        private ScriptableEventInvoker<List<Material>> requestMaterialThumbnailsEvent;
        [SerializeField]
        private ScriptableEventInvoker<string> onMaterialNameChangedEvent;

        private void Start()
        {
            InitiateEvents();
        }

        private void OnDestroy()
        {
            RemoveEvents();
        }

        private void InitiateEvents()
        {
            renameMaterialEvent += OnRenameMaterial;
            setStandardMaterialColorEvent += OnSetStandardColor;
            setStandardMaterialMetallicEvent += OnSetStandardMetallic;
            setStandardMaterialSmoothnessEvent += OnSetStandardSmoothness;
            setStandardMaterialEmissionIntensityEvent += OnSetStandardEmissionIntensity;
        }

        private void RemoveEvents()
        {
            renameMaterialEvent -= OnRenameMaterial;
            setStandardMaterialColorEvent -= OnSetStandardColor;
            setStandardMaterialMetallicEvent -= OnSetStandardMetallic;
            setStandardMaterialSmoothnessEvent -= OnSetStandardSmoothness;
            setStandardMaterialEmissionIntensityEvent -= OnSetStandardEmissionIntensity;
        }

        /// <summary>
        /// Empty when the id is in neither dictionary, so the callers' Do skips the request.
        /// </summary>
        private Option<LocalMaterialData> GetMaterial(string materialID)
        {
            return MaterialEditorUtilities.GetLocalOrWorkspaceMaterial(materialDataDictionary.Value, workSpaceMaterialDataDictionary.Value,materialID);
        }

        private Option<LocalStandardMaterialData> GetLocalStandardMaterialData(string materialID)
        {
            // Also empty when the material exists but is not a LocalStandardMaterialData.
            return GetMaterial(materialID).Where(material => material is LocalStandardMaterialData).Select(material => material as LocalStandardMaterialData);
        }

        private void OnRenameMaterial(string materialID, string newName)
        {
            GetMaterial(materialID).Do(material => {
                RenameMaterialWithUndo(material, newName);
            });
        }

        /// <summary>
        /// The old name and dirty flag are read before Execute, so undo restores the state from
        /// before the rename. The material is held by reference, so undo acts on the same object
        /// even if its dictionary entry changes.
        /// </summary>
        private void RenameMaterialWithUndo(LocalMaterialData material, string newName) {
            string oldName = material.Name;
            bool wasDirty = material.IsDirty;
            new GenericActionCommand()
                .OnDo(() =>
                {
                    RenameMaterial(material, newName);
                })
                .OnUndo(() =>
                {
                    RenameMaterial(material, oldName);
                    material.IsDirty = wasDirty;
                }).Execute();
        }
        private void RenameMaterial(LocalMaterialData material, string newName) {
            // For example, "  Brick " becomes "Brick", while "   " or null becomes "Default".
            material.Name = string.IsNullOrWhiteSpace(newName) ? DEFAULT_MATERIAL_NAME : newName.Trim();
            material.IsDirty = true;
            onMaterialNameChangedEvent.Invoke(material.Guid);
        }

        private void OnSetStandardColor(StandardMaterialPropertyChangeData propertyChangeData)
        {
            // Previews, such as live slider or picker updates, skip the command and leave IsDirty
            // alone. A commit takes its old value and WasDirty from the payload, because previews
            // have already written into the material and reading it now would return the preview
            // value.
            if (!propertyChangeData.ChangeForPreview)
            {
                SetStandardColorWithUndo(propertyChangeData.DataToChange, propertyChangeData.NewColor, propertyChangeData.OldColor, propertyChangeData.WasDirty);
            }
            else
                SetStandardColor(propertyChangeData.DataToChange, propertyChangeData.NewColor, false);
        }

        private void SetStandardColorWithUndo(LocalStandardMaterialData material, Color color, Color oldColor, bool wasDirty)
        {
            new GenericActionCommand()
                .OnDo(() =>
                {
                    SetStandardColor(material, color,true);
                })
                .OnUndo(() =>
                {
                    // Order matters here: the setter marks the material dirty, and the next line
                    // then replaces that with the saved flag.
                    SetStandardColor(material, oldColor, true);
                    material.IsDirty = wasDirty;
                }).Execute();
        }

        /// <summary>
        /// setDirty is false only for previews.
        /// </summary>
        private void SetStandardColor(LocalStandardMaterialData material, Color color, bool setDirty = true) 
        {
            material.SetColor(color);
            if (setDirty)
            {
                material.IsDirty = true;
            }
            // The thumbnail refresh runs on previews as well as commits.
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { material.GetMaterial() });
        }

        private void OnSetStandardMetallic(StandardMaterialPropertyChangeData propertyChangeData)
        {
            if (!propertyChangeData.ChangeForPreview)
            {
                SetStandardMetallicWithUndo(propertyChangeData.DataToChange, propertyChangeData.NewValue, propertyChangeData.OldValue, propertyChangeData.WasDirty);
            }
            else
                SetStandardMetallic(propertyChangeData.DataToChange, propertyChangeData.NewValue, false);
        }

        /// <summary>
        /// Same shape as the colour path: do and undo both set the value with setDirty true, and
        /// undo then writes back the saved flag.
        /// </summary>
        private void SetStandardMetallicWithUndo(LocalStandardMaterialData material, float metallic, float oldMetallic, bool wasDirty)
        {
            new GenericActionCommand()
                .OnDo(() =>
                {
                    SetStandardMetallic(material, metallic,true);

                })
                .OnUndo(() =>
                {
                    SetStandardMetallic(material, oldMetallic, true);
                    material.IsDirty = wasDirty;
                }).Execute();
        }

        private void SetStandardMetallic(LocalStandardMaterialData material, float metallic, bool setDirty = true) 
        {
            material.Metallic = metallic;
            if (setDirty)
            {
                material.IsDirty = true;
            }
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { material.GetMaterial() });
        }

        private void OnSetStandardSmoothness(StandardMaterialPropertyChangeData propertyChangeData)
        {
            if (!propertyChangeData.ChangeForPreview)
            {
                SetStandardSmoothnessWithUndo(propertyChangeData.DataToChange, propertyChangeData.NewValue, propertyChangeData.OldValue, propertyChangeData.WasDirty);
            }
            else
                SetStandardSmoothness(propertyChangeData.DataToChange, propertyChangeData.NewValue, false);
        }

        private void SetStandardSmoothnessWithUndo(LocalStandardMaterialData material, float smoothness, float oldSmoothness, bool wasDirty)
        {
            new GenericActionCommand()
                .OnDo(() =>
                {
                    SetStandardSmoothness(material, smoothness,true);
                })
                .OnUndo(() =>
                {
                    SetStandardSmoothness(material,oldSmoothness,true);
                    material.IsDirty = wasDirty;
                }).Execute();
        }

        /// <summary>
        /// A preview passes setDirty false, so the dirty state stays as it was until the change is
        /// committed.
        /// </summary>
        private void SetStandardSmoothness(LocalStandardMaterialData material, float smoothness, bool setDirty = true) {
            material.Smoothness = smoothness;
            if (setDirty)
            {
                material.IsDirty = true;
            }
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { material.GetMaterial() });

        }

        private void OnSetStandardEmission(string materialID,bool haveEmission,Color emissionColor = default) {
            // Resolves the material by id and accepts only standard materials. Unlike the
            // payload-driven handlers, the old values are read from the material itself.
            GetLocalStandardMaterialData(materialID).Do((material) => {
                SetStandardEmissionWithUndo(material, haveEmission, emissionColor);
            });
        }

        private void SetStandardEmissionWithUndo(LocalStandardMaterialData material, bool haveEmission, Color emissionColor)
        {
            // Both the emission toggle and the colour are saved, because SetEmission takes both
            // and undo must restore them together.
            bool oldHaveEmission = material.HaveEmission;
            Color oldEmissionColor = material.GetEmissionColor();
            bool wasDirty = material.IsDirty;
            new GenericActionCommand()
               .OnDo(() =>
               {
                   SetStandardEmission(material, haveEmission, emissionColor);
               })
               .OnUndo(() =>
               {
                   SetStandardEmission(material, oldHaveEmission, oldEmissionColor);
                   material.IsDirty = wasDirty;
               }).Execute();
        }

        /// <summary>
        /// Always marks the material dirty, since this path has no preview mode.
        /// </summary>
        private void SetStandardEmission(LocalStandardMaterialData material, bool haveEmission, Color emissionColor = default) 
        {
            material.SetEmission(haveEmission,emissionColor);
            material.IsDirty = true;
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { material.GetMaterial() });

        }
        /// <summary>
        /// Uses the same payload fields as metallic and smoothness: NewValue, OldValue and
        /// WasDirty.
        /// </summary>
        private void OnSetStandardEmissionIntensity(StandardMaterialPropertyChangeData propertyChangeData)
        {
            if (!propertyChangeData.ChangeForPreview)
            {
                SetStandardEmissionIntensityWithUndo(propertyChangeData.DataToChange, propertyChangeData.NewValue, propertyChangeData.OldValue, propertyChangeData.WasDirty);
            }
            else
                SetStandardEmissionIntensity(propertyChangeData.DataToChange, propertyChangeData.NewValue, false);
        }

        private void SetStandardEmissionIntensityWithUndo(LocalStandardMaterialData material, float emissionIntensity, float oldEmissionIntensity, bool wasDirty)
        {
            new GenericActionCommand()
                .OnDo(() =>
                {
                    SetStandardEmissionIntensity(material, emissionIntensity, true);
                })
                .OnUndo(() =>
                {
                    // Restores the old intensity and then the earlier dirty flag, in that order,
                    // for the same reason as the other undo closures.
                    SetStandardEmissionIntensity(material, oldEmissionIntensity, true);
                    material.IsDirty = wasDirty;
                }).Execute();
        }

        /// <summary>
        /// Writes the value straight to EmissionIntensity. Any range limits are left to
        /// LocalStandardMaterialData.
        /// </summary>
        private void SetStandardEmissionIntensity(LocalStandardMaterialData material, float emissionIntensity, bool setDirty = true) 
        {
            material.EmissionIntensity = emissionIntensity;
            if (setDirty)
            {
                material.IsDirty = true;
            }
            requestMaterialThumbnailsEvent.Invoke(new List<Material> { material.GetMaterial() });
        }
    }
}
