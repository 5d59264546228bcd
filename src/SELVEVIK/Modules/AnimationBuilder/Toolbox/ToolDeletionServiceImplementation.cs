/*
 * A scriptable-object service that routes tool deletion through a thumbnail-delete event and asks
 * for confirmation when the tool carries animation. Init stores a predicate and subscribes
 * ValidateSceneObject to the thumbnail-delete listener, and DeInit removes it, so Init must come
 * before use. DeleteItemFromMediaLibrary finds the used media entry attached to the tool and
 * raises the thumbnail-delete invoker, while ValidateSceneObject handles the listener side. If the
 * tool has a MovedByPivot child that the predicate accepts, a Cancel/Yes popup is shown; otherwise
 * the confirm event is raised at once. Actual removal is left to listeners of the confirm event.
 */
using System;
using System.Collections.Generic;
using _Scripts.Interactions;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Tools;
using UnityEngine;
using Object = UnityEngine.Object;


namespace SELVEVIK.Modules.AnimationBuilder.Toolbox
{
    [CreateAssetMenu(menuName = "Scriptable Services/Tool Deletion Service")]
    public class ToolDeletionServiceImplementation : ToolDeletionService
    {
        [SerializeField] private ScriptableEventInvoker<ThreeDMediaData> onDeleteToolConfirmEvent;
        [SerializeField] private ScriptableEventInvoker<ThreeDMediaData> onSceneObjectThumbnailDeleteEventInvoker;
        [SerializeField] private ScriptableEventListener<ThreeDMediaData> onSceneObjectThumbnailDeleteEvent;
        [SerializeField] private ScriptableVariable<List<ThreeDMediaData>> threeDMediaDataList;
        [SerializeField] private PopupsService popupsService;

        /// <summary>
        /// Predicate supplied by Init; it stays null until Init runs.
        /// </summary>
        private Func<MovedByPivot, bool> canDelete;

        public override void Init(Func<MovedByPivot, bool> canDelete)
        {
            this.canDelete = canDelete;

            // check if it has animation,
            // if it does => confirm with the user other wise skip the "if" block and delete it

            onSceneObjectThumbnailDeleteEvent += ValidateSceneObject;
        }

        public override void DeInit() { onSceneObjectThumbnailDeleteEvent -= ValidateSceneObject; }

        public override void DeleteItemFromMediaLibrary(InteractableObject tool)
        {
            var mediaDataList = threeDMediaDataList.Value;
            // Scans from the end and stops at the first match, so with duplicates the last listed
            // used entry is chosen and at most one event is raised per call.
            for (var i = mediaDataList.Count - 1; i >= 0; i--)
            {
                var mediaData = mediaDataList[i];
                if (!ToolInMediaLibrary(tool, mediaData)) continue;
                
                // use onSceneObjectThumbnailDeleteEvent to trigger delete all process
                onSceneObjectThumbnailDeleteEventInvoker.Invoke(mediaData);
                return;
            }
        }

        private bool ToolInMediaLibrary(InteractableObject tool, ThreeDMediaData mediaData)
        {
            // Only entries marked used whose attached scene object GUID equals the tool's
            // GameobjectGUID count as a match.
            return mediaData.isUsed && mediaData.attachedSceneObjectGuid() == tool.ObjectData.GameobjectGUID;
        }

        private void ValidateSceneObject(ThreeDMediaData mediaData)
        {
            var gameObjectGuid = mediaData.attachedSceneObjectGuid();
            // Media with no attached scene object is ignored entirely, so no confirm event is
            // raised.
            if (string.IsNullOrEmpty(gameObjectGuid)) return;

            var interactable = InteractableObject.Get(gameObjectGuid);
            if (interactable != null)
            {
                CheckAndHandleInteractableAnimation(mediaData, interactable);
                return;
            }

            // The confirm event is not raised when the lookup fails, so the deletion stops here.
            Debug.LogError("Interactable object not found");
        }

        private void CheckAndHandleInteractableAnimation(ThreeDMediaData mediaData, InteractableObject interactable)
        {
            // Searches the interactable itself and all of its children.
            var movedByPivot = interactable.gameObject.GetComponentInChildren<MovedByPivot>();
            if (movedByPivot != null)
            {
                PromptUserConfirmationIfWasAnimated(mediaData, movedByPivot);
                return;
            }
            
            onDeleteToolConfirmEvent.Invoke(mediaData);
        }
        
        private void PromptUserConfirmationIfWasAnimated(ThreeDMediaData mediaData, MovedByPivot movedByPivot)
        {
            // A true predicate means the user must confirm; false deletes at once without asking.
            if (canDelete(movedByPivot))
            {
                PopupData popupData = CreateConfirmPopupData(mediaData);
                popupsService.ShowPopup(popupData);
            }
            else
            {
                onDeleteToolConfirmEvent.Invoke(mediaData);
            }
        }
        
        private PopupData CreateConfirmPopupData(ThreeDMediaData mediaData)
        {
            // Background clicks are disabled so the user must pick an option; Cancel does nothing,
            // and Yes raises the confirm event with the captured mediaData.
            var popupData = new PopupData()
            {
                CanClickOnBackground = false,
                Title = "Confirm",
                Description = $"You are about to delete a tool with existing animation, are you sure?",
                Options = new List<PopupOptionBase>()
                {
                    new PopupOption("Cancel", () => { }),
                    new PopupOption("Yes", () => { onDeleteToolConfirmEvent.Invoke(mediaData); })
                },
                Links = null,
                OnLinkClicked = null
            };

            return popupData;
        }
    }
}
