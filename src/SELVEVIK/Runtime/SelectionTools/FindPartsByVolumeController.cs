/*
 * Selects parts whose bounding-box volume falls within a range received through a Vector2
 * scriptable event. Awake connects the event to OnSelectByVolume. That method fetches all game
 * objects from the integration service, turns the range into cubic bounds and gathers the matching
 * part identifiers into a set. More than 400 matches bring up a confirmation popup before
 * SelectParts forwards the set to the service. Otherwise the parts are selected at once.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using UnityEngine;
using static SELVEVIK.FunctionalPatterns.Option;

namespace SELVEVIK.Runtime.SelectionTools
{
    public partial class FindPartsByVolumeController : MonoBehaviour
    {
        #region Unity references

        // Inspector variables

        [Header("Scriptable Events")]

        // Listener events
        [SerializeField] private ScriptableEventListener<Vector2> selectPartsByVolumeEvent;

        [Header("Scriptable Variables")] 
        [SerializeField] private InteractableObjectsIntegrationService interactableObjectsIntegrationService;
        [SerializeField] private PopupsService popupsService;
        #endregion

        private void Awake()
        {
            InitEvents();
        }

        private void InitEvents()
        {
            ScriptableDataUtils.Connect(selectPartsByVolumeEvent, this, OnSelectByVolume);
        }

        private void OnSelectByVolume(Vector2 volumeRange)
        {
            interactableObjectsIntegrationService.GetAllGameObjects(false).Match(
                gameObjects => 
                {
                    // Precalculate cubic values
                    float minVolume = Mathf.Pow(volumeRange.x / 100f, 3);
                    // Each range component is divided by 100 and then cubed, so 50 becomes 0.5³ =
                    // 0.125. Both bounds are inclusive.
                    float maxVolume = Mathf.Pow(volumeRange.y / 100f, 3);
            
                    // The HashSet drops duplicate identifiers, so count is the number of distinct
                    // parts.
                    var selection = new HashSet<string>(GetPartsByCondition(gameObjects, volume => volume >= minVolume && volume <= maxVolume));
            
                    int count = selection.Count;
                    // Exactly 400 parts are still selected directly, while 401 or more need a
                    // "Yes" first.
                    if (count > 400)
                    {
                        popupsService.ShowPopup(new PopupData
                        {
                            Title = "High Number of Parts",
                            Description = $"{count} parts found. This action may be heavy and impact performance. Do you want to continue?",
                            CanClickOnBackground = false,
                            Options = new List<PopupOptionBase> {
                                new PopupOption("No", () => { }), // Does nothing
                                new PopupOption("Yes", () => SelectParts(selection))
                            }
                        });
                    }
                    else
                    {
                        SelectParts(selection); 
                    }
                },() => {
                    // Reached when the service yields no objects, in which case nothing is
                    // selected.
                    Debug.LogWarning("No interactable objects found!");
                });
        
        }
        
        private void SelectParts(HashSet<string> parts)
        {
            interactableObjectsIntegrationService.SelectParts(parts);
        }

        private bool CheckVolume(GameObject gameObject, Func<float, bool> condition)
        {
            // Objects without a MeshRenderer never match, whatever the condition is.
            if (!gameObject.TryGetComponent(out MeshRenderer meshRenderer))
            {
                return false;
            }
            
            Bounds bounds = meshRenderer.bounds;
            // The volume of the renderer's world-space axis-aligned bounds, so a 2×1×0.5 box gives
            // 1. It can exceed the mesh's real enclosed volume.
            float volume = bounds.size.x * bounds.size.y * bounds.size.z;
            
            return condition(volume);

        }
    }
}
