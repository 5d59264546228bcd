/*
 * Publishes and saves the active digital twin, a procedure held in a scriptable variable, and
 * reports each outcome through scriptable events and toasts. Publishing asks the server to publish
 * the current procedure, then reloads it by identifier and swaps the reloaded copy into the
 * variable. Saving first uploads the thumbnail as PNG when one exists and stores the returned file
 * id as the cover image, and only then sends the procedure update. A failed upload ends the save
 * before the procedure is sent. Callers reach both flows through the two public overrides.
 */
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using MaterialUI;
using uPromise;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Digital Twin Editor Network Service")]
public class DigitalTwinEditorNetworkServiceImplementation : DigitalTwinEditorNetworkService
{
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;
    [SerializeField] private ScriptableEventInvoker digitalTwinComponentSaveFinishedEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinSaveFailedEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinPublishSuccessEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinPublishFailEvent;
    [SerializeField] private ScriptableEventInvoker hidePartsCatalogSaveConfirmationEvent;

    public override void PublishProcedure(string versionNumber, string changeNotes)
    {
        ToastManager.ShowInstantly("Publishing...", 2);
        hidePartsCatalogSaveConfirmationEvent.Invoke();
        var promise = NetworkManager.PublishProcedure(activeDigitalTwin.Value.ProcedureIdentifier, ApplicationConfig.ActiveWorkspace, versionNumber, changeNotes);

        // Success and failure are both handled later, when the request completes; the method
        // returns as soon as the request is started.
        promise.Then(UpdateDigitalTwinToPublishedVersion).Fail(()=>
        {
            ToastManager.ShowInstantly("Publish failed", 2);
            Debug.LogError("Publish failed");
            digitalTwinPublishFailEvent.Invoke();
        });
    }

  

    private void UpdateDigitalTwinToPublishedVersion()
    {
        UserNetworkManager.GetProcedureById(activeDigitalTwin.Value.ProcedureIdentifier,null).Then(publishedProcedure =>
        {
            // The reloaded object is stored silently so that variable listeners are told once, by
            // Notify below, after IsNewDigitalTwin has been cleared; listeners of the success
            // event run before that flag changes.
            activeDigitalTwin.SetWithoutNotify(publishedProcedure);
            digitalTwinPublishSuccessEvent.Invoke();
            activeDigitalTwin.Value.IsNewDigitalTwin = false;
            activeDigitalTwin.Notify();
            ToastManager.ShowInstantly("Published successfully", 2);
        }).Fail(()=>
        {
            ToastManager.ShowInstantly("Publish failed", 2);
            Debug.LogError("Publish failed");
            digitalTwinPublishFailEvent.Invoke();
        });
    }
    
    public override void UpdateProcedure()
    {
        UpdateProcedure(activeDigitalTwin.Value,ApplicationConfig.ActiveWorkspace);
    }

    void UpdateProcedure(Procedure projectInfo,
       string activeWorkspace)
    {
        // Check if there is a thumbnail image and upload it to the server
        if (activeDigitalTwinThreeDSettings.Value.Thumbnail != null)
        {
            // The thumbnail's texture is encoded to PNG and named after the active twin's id, so
            // an id of abc gives abc_thumbnail.png.
            NetworkManager.SendFileToServer(activeDigitalTwinThreeDSettings.Value.Thumbnail.texture.EncodeToPNG(),
                activeDigitalTwin.Value.id + "_thumbnail.png", null, null, null).Then(fileSchema =>
            {
                // Update procedure info with the ID of the newly uploaded image
                projectInfo.coverImg = fileSchema.FileId;
                SendProcedureToServer(projectInfo,activeWorkspace);
            }).Fail(() =>
            {
                Debug.LogError("Failed to upload thumbnail");
                digitalTwinSaveFailedEvent.Invoke();
            });
        }
        else // (No thumbnail image)
        {
            // A removed thumbnail leaves the procedure without a cover image.
            projectInfo.coverImg = null;
            SendProcedureToServer(projectInfo,activeWorkspace);
        }
    }
    
    void SendProcedureToServer(Procedure projectInfo,
        string activeWorkspace)
    {
        // Update project info on the server
        NetworkManager.UpdateProcedure(projectInfo, activeWorkspace).Then(()=>
        {
            // Listeners hear of a save only after the server accepts the update, which in the
            // thumbnail case is after both requests have succeeded.
            digitalTwinComponentSaveFinishedEvent.Invoke();
        }).Fail(()=>
        {
            Debug.LogError("Failed to update procedure");
            digitalTwinSaveFailedEvent.Invoke();
        });
    }
}
