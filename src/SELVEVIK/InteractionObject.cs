/*
 * Marks a scene object as a procedure activator. Switching it on can highlight it and, with
 * UseChildrenMeshes, adds ForwardMouseEvents components to child meshes that point back at this
 * object. A mouse click invokes the "Play Active Node Step Event", and hovering highlights every
 * object in the shared "Active Procedure Activators" list. The static scriptable references are
 * looked up by name from GlobalScriptableData and shared by all instances. AddActivatorToObject
 * and ClearActivators are the static entry points that fill and empty that list, and
 * AllInteractionObject follows instances through OnEnable and OnDisable.
 */
namespace SELVEVIK {
    using System.Collections.Generic;
    using System.Linq;
    using Frontline.ScriptableData;
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Variables;
    using SELVEVIK.Managers;
    using SELVEVIK.RuntimeManagment;
    using SELVEVIK.RuntimeManagment.Extract;
    using SELVEVIK.RuntimeManagment.Managers;
    using SELVEVIK.VirtualRooms;
    using UnityEngine;

    public class InteractionObject : MonoBehaviour {
        /// <summary>
        /// Holds only the ForwardMouseEvents components this instance created, so
        /// RemoveForwardEvents destroys those and leaves ones that existed before.
        /// </summary>
        private List<ForwardMouseEvents> forwardMouseScripts = new List<ForwardMouseEvents>();
        public bool IsEnabled;
        public bool UseChildrenMeshes = true;
        public bool IsHighlightActive;
        public bool ForceActivatorOn = false;
        /// <summary>
        /// Static and shared by every instance. The static entry points call
        /// GetStaticScriptableItems themselves when these are still null, so they work before any
        /// Awake has run.
        /// </summary>
        private static ScriptableVariable<List<InteractionObject>> activeProcedureActivators;
        private ScriptableEventInvoker playActiveNodeStepEvent;
        private static ScriptableEventInvoker<bool> procedureInteractionActivatorEvent;
        private static ScriptableVariable<bool> isProcedureNodePopupOpen;
        public static List<InteractionObject> AllInteractionObject = new List<InteractionObject>();

        private void Awake() {
            GetStaticScriptableItems();
            GlobalScriptableData.TryToGetScriptableEventInvoker("Play Active Node Step Event", out this.playActiveNodeStepEvent);
        }

        private static void GetStaticScriptableItems() {
            GlobalScriptableData.TryToGetScriptableVariable("Active Procedure Activators", out activeProcedureActivators);
            GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Node Popup Open", out isProcedureNodePopupOpen);
            GlobalScriptableData.TryToGetScriptableEventInvoker( "Procedure Interaction Activator Event", out procedureInteractionActivatorEvent);
        }

        public void OnEnable() {
            AllInteractionObject.Add(this);
        }

        public void OnDisable() {
            AllInteractionObject.Remove(this);
        }

        public void SetOn(bool state) {
            // For a virtual-room guest the call can only activate the object and returns without
            // changing IsEnabled, highlight or forwarders.
            if (VirtualRoomManager.IsGuestInVirtualRoom()) {
                // in VR turn off is not working - it is too dangerous, so turn it off instead of remove the object.
                if (state && !gameObject.activeSelf && ForceActivatorOn) {
                    gameObject.SetActive(true);
                }

                return;
            }

            // Repeating the current state is a no-op, so forwarders and highlight are not applied
            // twice.
            if (state == this.IsEnabled)
                return;
            IsEnabled = state;
            if (state) {
                if (!gameObject.activeSelf && ForceActivatorOn) {
                    gameObject.SetActive(true);
                }
                // Highlight is turned on only when the active mod allows it, but turning off
                // always clears it.
                if (ProcedureModsManager.ActiveMod.Features.SHOW_HIGHLIGHT)
                    SetActivatorHighlightState(state);

                if (UseChildrenMeshes) {
                    AddForwardEvents();
                }
            } else {
                SetActivatorHighlightState(state);
                if (UseChildrenMeshes) {
                    RemoveForwardEvents();
                }
            }
        }
        

        public void SetActivatorHighlightState(bool state) {
            IsHighlightActive = state;
            if (state) {
                SELVEVIK.Managers.HighlightManager.Instance.HighlightObject(gameObject, new HighlightOptions() { highestQuality = false });
            } else {
                SELVEVIK.Managers.HighlightManager.Instance.UnHighlightObject(gameObject, false);
            }
        }

        private void AddForwardEvents() {
            // MeshFilters can be disabled and still be a part of an activator (if UseChildrenMeshes), so ignore activeness.
            GetComponentsInChildren<MeshFilter>().ToList().ForEach(meshObject => {
                AddForwardEventsToGameObject(meshObject.gameObject);
            });
            GetComponentsInChildren<SkinnedMeshRenderer>().ToList().ForEach(meshObject => {
                AddForwardEventsToGameObject(meshObject.gameObject);
                meshObject.SendMessage("OnSkinnedMeshBake", SendMessageOptions.DontRequireReceiver);
            });
        }

        /// <summary>
        /// The root is skipped because it already receives its own mouse messages.
        /// </summary>
        private void AddForwardEventsToGameObject(GameObject meshObject) {
            if (meshObject == this.gameObject) {
                return;
            }

            var extractForwardScript = meshObject.GetComponent<ForwardMouseEvents>();
            var addedHere = extractForwardScript == null;
            if (addedHere) {
                extractForwardScript = meshObject.AddComponent<ForwardMouseEvents>();
            }

            if (extractForwardScript == null) {
                return;
            }

            // A component found already in place is also retargeted to this object, but it is not
            // recorded, so it survives RemoveForwardEvents.
            extractForwardScript.ForwadMouseEventsGameObject = this.gameObject;
            if (addedHere) {
                forwardMouseScripts.Add(extractForwardScript);
            }
        }

        private void RemoveForwardEvents() {
            // Destroy is passed as a method group. Unity removes the components at the end of the
            // frame, and the list is cleared at once.
            forwardMouseScripts.ForEach(Destroy);
            forwardMouseScripts.Clear();
        }

        public void OnMouseDown() {
            if (!RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition()) return;

            // A click counts only when the camera check passes, this activator is enabled and no
            // node popup is open.
            if (!this.IsEnabled || isProcedureNodePopupOpen.Value)
                return;
            this.playActiveNodeStepEvent.Invoke();
        }

        public void OnMouseEnter() {
            if (!RuntimeSceneManager.Instance.ActiveCamera.IsMouseInRightPosition()) return;

            // Hover highlights the whole active list only when this object is enabled, currently
            // highlighted and itself a member of that list.
            if ((!this.IsEnabled || !this.IsHighlightActive || !activeProcedureActivators.Value.Contains(this) || isProcedureNodePopupOpen.Value))
                return;
            var list = activeProcedureActivators.Value.Select(activator => activator.gameObject).ToList();
            SELVEVIK.Managers.HighlightManager.Instance.HighlightObjects(list, null,
                ExtractManager.Instance.ActiveColor);
        }

        public void OnMouseExit() {
            if (!IsEnabled || !this.IsHighlightActive) {
                return;
            }
            // Leaving the object re-highlights it and then each other active activator with null
            // options and true as the third argument.
            SELVEVIK.Managers.HighlightManager.Instance.HighlightObject(gameObject, null, true);

            if (!activeProcedureActivators.Value.Contains(this)) {
                return;
            }
            foreach (var interactionObject in activeProcedureActivators.Value.Where(activator => activator != this)) {
                Managers.HighlightManager.Instance.HighlightObject(interactionObject.gameObject, null, true);
            }
        }

        public static void ClearActivators() {
            // Only the event invoker is checked, and a null one triggers loading of all three
            // statics.
            if (procedureInteractionActivatorEvent == null) {
                GetStaticScriptableItems();
            }
            // Listeners are told activators are off before the list is emptied, and Notify then
            // publishes the empty list.
            procedureInteractionActivatorEvent.Invoke(false);
            activeProcedureActivators.Value.Clear();
            activeProcedureActivators.Notify();
        }

        public static InteractionObject AddActivatorToObject(GameObject activatorObject, bool forceActivatorOn) {
            var activatorObjectScript = activatorObject.GetComponent<InteractionObject>();
            if (activatorObjectScript == null) {
                activatorObjectScript = activatorObject.AddComponent<InteractionObject>();
            }

            if (activatorObjectScript == null) {
                return null;
            }
            // Set even on an existing component, so the latest call decides whether SetOn may
            // activate the object.
            activatorObjectScript.ForceActivatorOn = forceActivatorOn;

            if (activeProcedureActivators == null) {
                GetStaticScriptableItems();
            }

            // The list is kept free of duplicates, but Notify is called even when nothing was
            // added.
            if (!activeProcedureActivators.Value.Contains(activatorObjectScript)) {
                activeProcedureActivators.Value.Add(activatorObjectScript);
            }
            activeProcedureActivators.Notify();

            return activatorObjectScript;
        }
    }
}
