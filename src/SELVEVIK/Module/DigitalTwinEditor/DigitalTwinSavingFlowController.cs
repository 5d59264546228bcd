/*
 * Runs a chained save of digital twin components through a queued invoker service. A plain save
 * request or a save-before-closing request starts the chain. Each component's finished event calls
 * SaveNextComponent again to invoke the next queued entry. When the queue is empty, the parts
 * catalog save event fires with the close flag. A failure event ends the chain: it resets the
 * queue, hides the confirmation and opens an error popup. closeAfterSaving is shared between these
 * entry points and is cleared on both finish and failure.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using UnityEngine;

namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class DigitalTwinSavingFlowController : MonoBehaviour
    {
        [SerializeField] private ScriptableEventListener digitalTwinSaveChangesPressedEvent;
        [SerializeField] private ScriptableEventListener digitalTwinSaveChangesBeforeClosingEvent;
        [SerializeField] private ScriptableEventListener digitalTwinSaveFailedEvent;
        [SerializeField] private ScriptableEventListener digitalTwinComponentSaveFinishedEvent;
        
        [SerializeField] private QueuedInvokerService digitalTwinSaveQueueService;
        
        [SerializeField] private ScriptableEventInvoker<bool> savePartsCatalogComponentEvent;
        [SerializeField] private ScriptableEventInvoker<bool> showPartsCatalogSaveConfirmationEvent;
        [SerializeField] private ScriptableEventInvoker hidePartsCatalogSaveConfirmationEvent;
        [SerializeField] private ScriptableEventInvoker<string, string, Action> openMessagePopupEvent;
        
        /// <summary>
        /// Only OnSaveBeforeClosing sets this to true, and FinishedSaving passes it on to the parts
        /// catalog save.
        /// </summary>
        private bool closeAfterSaving;
        
        void Start()
        {
            InitializeEvents();
            // The reset runs after subscribing, so the first save starts from the queue's default
            // contents.
            digitalTwinSaveQueueService.ResetQueueToDefault();
        }

        private void InitializeEvents()
        {
            digitalTwinSaveChangesPressedEvent.Connect(this, SaveNextComponent);
            digitalTwinSaveChangesBeforeClosingEvent.Connect(this, OnSaveBeforeClosing);
            digitalTwinComponentSaveFinishedEvent.Connect(this, SaveNextComponent);
            digitalTwinSaveFailedEvent.Connect(this, OnComponentSavingFailed);
        }
        
        private void SaveNextComponent()
        {
            // The confirmation is shown on every step of the chain, including the final call that
            // finds the queue empty.
            showPartsCatalogSaveConfirmationEvent.Invoke(true);
            if (digitalTwinSaveQueueService.IsEmpty())
            {
                FinishedSaving();
                return;
            }

            // The chain continues only when digitalTwinComponentSaveFinishedEvent fires and calls
            // this method again.
            digitalTwinSaveQueueService.InvokeNext();
        }

        private void OnSaveBeforeClosing()
        {
            // The flag is cleared again once the save chain finishes or fails.
            closeAfterSaving = true;
            SaveNextComponent();
        }
        
        private void OnComponentSavingFailed()
        {
            hidePartsCatalogSaveConfirmationEvent.Invoke();
            openMessagePopupEvent.Invoke("Save Failed", "Failed to save changes", null);
            digitalTwinSaveQueueService.ResetQueueToDefault();
            closeAfterSaving = false;
        }
        
        private void FinishedSaving()
        {
            // The value is true only when the chain was started through OnSaveBeforeClosing; a
            // plain save passes false.
            savePartsCatalogComponentEvent.Invoke(closeAfterSaving);
            digitalTwinSaveQueueService.ResetQueueToDefault();
            closeAfterSaving = false;
        }
    }
}
