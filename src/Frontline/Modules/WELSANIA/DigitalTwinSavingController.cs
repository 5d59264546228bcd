/*
 * Saves the edited digital twin as a chain of promises. When the twin has no WELSANIA file or was
 * not modified, the save event only signals that it has finished. Otherwise it unselects all
 * parts, waits a frame, writes the editor hierarchy to a local .welsania file and uploads it. It
 * then stores the returned file data on the procedure, updates or creates the remote record, and
 * replaces the variable without notifying. Any failure logs and raises the save-failed event. The
 * controller also shows a warning when an open twin's file version is reported as old.
 */
using System;
using System.IO;
using Frontline.Data;
using SELVEVIK.Data;
using Cysharp.Threading.Tasks;
using Frontline.DigitalTwinEditor;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinSavingController : MonoBehaviour
    {
        #region Serialized Fields
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
        [SerializeField] private ScriptableVariable<bool> wasDigitalTwinModified;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener digitalTwinSaveChangesEvent;
        [SerializeField] private ScriptableEventInvoker digitalTwinComponentSaveFinishedEvent;
        [SerializeField] private ScriptableEventInvoker digitalTwinSaveFailedEvent;
        [SerializeField] private ScriptableEventInvoker unselectAllPartsEvent;
        
        [Header("Services")]
        [SerializeField] private DigitalTwinNetworkService digitalTwinNetworkService;
        [SerializeField] private UIDataIntegrationService uiDataIntegrationService;
        [SerializeField] private PopupsService popupsService;
        [SerializeField] private WELSANIAFileService welsaniaFileService;
        #endregion

        #region Private Consts

        private const int nameAlreadyExistsStatusCode = 403;

        #endregion
        #region Getters

        private string digitalTwinsFolder => System.IO.Path.Combine(Application.persistentDataPath, "DigitalTwins");
        
        /// <summary>
        /// Example: identifier "abc" gives persistentDataPath/DigitalTwins/abc.welsania, overwritten on
        /// each save of that twin.
        /// </summary>
        private string digitalTwinPath => Path.Combine(digitalTwinsFolder, $"{activeDigitalTwin.Value.ProcedureIdentifier}.welsania");
        
        #endregion

        #region Mono Behaviour Methods
        private void Awake()
        {
            digitalTwinSaveChangesEvent.Connect(this, () => SaveChanges().Forget());
            activeDigitalTwin.Connect(this, OnActiveDigitalTwinChanged);
            // Also checks the value that is already present when the component wakes, not only
            // later changes.
            OnActiveDigitalTwinChanged(activeDigitalTwin.Value);
        }

        private void OnActiveDigitalTwinChanged(Procedure digitalTwin)
        {
            // The warning needs a non-empty identifier, an old version with a WELSANIA file, and
            // an open twin; a null twin skips all checks.
            if (digitalTwin != null && !string.IsNullOrEmpty(digitalTwin.ProcedureIdentifier) && IsVersionUnsupported(digitalTwin) && isDigitalTwinOpen.Value)
            {
                ShowOldVersionWarningPopup();
            }
        }

        private bool IsVersionUnsupported(Procedure digitalTwin)
        {
            // Twins without a WELSANIA file never count as unsupported, whatever their recorded
            // version.
            return welsaniaFileService.IsWelsaniaVersionOld(digitalTwin.welsaniaVersion) && digitalTwin.WELSANIA != null;
        }

        #endregion

        #region Custom Methods

        private async UniTaskVoid SaveChanges()
        {
            // Even when the save is skipped, the finished event is raised so that anything waiting
            // on the save can carry on.
            if (activeDigitalTwin.Value.WELSANIA == null || !wasDigitalTwinModified.Value)
            {
                Debug.Log("Digital Twin was not modified, or is a legacy Digital Twin, no need to save.");
                digitalTwinComponentSaveFinishedEvent.Invoke();
                return;
            }
            unselectAllPartsEvent.Invoke();
            // Waits one frame after the unselect event, so that whatever it triggers in that frame
            // happens before the hierarchy is serialized.
            await UniTask.Yield();
            SaveDigitalTwinLocally();
        }
        private void SaveDigitalTwinLocally()
        {
            // The first branch runs when a UIData transform is found; otherwise the second reports
            // failure with a null exception.
            uiDataIntegrationService.GetTransform().Match(uiDataTransform =>
            {
                // The parent of the UIData object is the root that gets saved to the file.
                var editorHolder = uiDataTransform.parent.gameObject;
                
                uiDataIntegrationService.SetUpMainModel();

                // Creates the folder before Save writes into it.
                ValidateDigitalTwinFolder();

                Debug.Log("Start saving Digital Twin WELSANIA");

                welsaniaFileService.Save(digitalTwinPath, editorHolder).Then(OnSaveLocalModelSuccess).Fail(OnRequestFailed);

            }, () =>
            {
                Debug.LogError("Can't find UIData");
                OnRequestFailed(null);
            });
        }

        private void ValidateDigitalTwinFolder()
        {
            if (!Directory.Exists(digitalTwinsFolder))
            {
                Directory.CreateDirectory(digitalTwinsFolder);
            }
        }

        private void OnSaveLocalModelSuccess()
        {
            // Uploads the file just written at the same digitalTwinPath, which is computed from
            // the current identifier.
            digitalTwinNetworkService.UploadDigitalTwinModel(digitalTwinPath)
                .Then(OnDigitalTwinUploadSuccess).Fail(OnRequestFailed);
        }

        private void OnDigitalTwinUploadSuccess(FileData fileData)
        {
            activeDigitalTwin.Value.WELSANIA = fileData;
            digitalTwinNetworkService.UpdateOrCreateDigitalTwin(activeDigitalTwin.Value)
                .Then(OnDigitalTwinUpdateSuccess).Fail(OnRequestFailed);
        }

        private void OnDigitalTwinUpdateSuccess(Procedure digitalTwin)
        {
            // The returned procedure receives the local IsNewDigitalTwin flag so that the flag
            // survives the replacement below.
            digitalTwin.IsNewDigitalTwin = activeDigitalTwin.Value.IsNewDigitalTwin;
            // Setting without notify keeps listeners such as OnActiveDigitalTwinChanged from
            // running, so the old-version popup is not shown again after a save.
            activeDigitalTwin.SetWithoutNotify(digitalTwin);

            Debug.Log("Digital Twin model saved successfully");
            digitalTwinComponentSaveFinishedEvent.Invoke();
        }

        private void OnRequestFailed(Exception exception)
        {
            // Treats this exception type as a name conflict. Here the failure event is raised
            // inside the callback passed to ShowMessage, not immediately.
            if (exception is DigitalTwinUploadFailed)
            {
                popupsService.ShowMessage("Wrong name", "Digital Twin with the same name already exists, please choose a different name.", true, null, () =>
                {
                    Debug.LogError(exception);
                    digitalTwinSaveFailedEvent.Invoke();
                });
                return;
            }

            Debug.LogError(exception);
            digitalTwinSaveFailedEvent.Invoke();
        }
        
        private void ShowOldVersionWarningPopup()
        {
            popupsService.ShowMessage("Hold on", "This digital twin was saved in an older app version and needs updating.\nOnce saved, it may not work in older app versions.", true);
        }
        
        #endregion
    }
}
