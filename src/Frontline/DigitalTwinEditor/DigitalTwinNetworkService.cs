/*
 * Wraps three backend calls for the digital twin editor in promises: a large file upload, a PUT
 * that updates or creates a Procedure, and a delete request. Each public method creates a
 * Deferred, hands GenericNetwork closures built by the private On… factories, and returns the
 * Promise at once. Those closures later resolve, reject or report progress on that Deferred. The
 * update and delete URLs both read the shared activeWorkspace asset.
 */
using System;
using UnityEngine;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Data;
using BestHTTP;
using Frontline.Data;
using SELVEVIK.NetworkManager;
using Frontline.ScriptableData.Variables;

namespace Frontline.DigitalTwinEditor
{
    [CreateAssetMenu(menuName = "Scriptable Data/Services/Digital Twin Network Service")]
    public class DigitalTwinNetworkService : ScriptableObject
    {
        /// <summary>
        /// Its Value must hold a workspace before UpdateOrCreateDigitalTwin or DeleteItem is
        /// called, because Value.Name is read while the URL is built, before any request starts.
        /// </summary>
        [SerializeField] ScriptableVariable<Workspace> activeWorkspace;
        
        public Promise<FileData> UploadDigitalTwinModel(string path)
        {
            Debug.Log("Uploading digital twin model");
            Deferred<FileData> deferred = new Deferred<FileData>();
            // Nothing is known when this returns; success, a null result and progress all arrive
            // later through the closures passed here.
            GenericNetwork<FileData>.UploadFileBig(path, OnUploadFinished(deferred), OnProgressChanged(deferred, "Uploading Digital Twin"));
            return deferred.Promise;
        }

        public Promise<Procedure> UpdateOrCreateDigitalTwin(Procedure data)
        {
            Debug.Log("Updating digital twin");
            var deferred = new Deferred<Procedure>();
            // The workspace is inserted into the URL by its name.
            string url = $"ProcedureManagment/{activeWorkspace.Value.Name}/UpdateProcedure";
            GenericNetwork<Procedure>.Put
            (
                onSubmitResults: deferred.Resolve,
                onError: OnUpdateDigitalTwinFailed(deferred),
                url: url,
                 objectToUpload: data
            );
            return deferred.Promise;
        }
        public Promise<string> DeleteItem(Procedure data)
        {
            Debug.Log("Deleting digital twin");
            var deferred = new Deferred<string>();
            // The procedure is addressed by its ProcedureIdentifier as a path segment under the
            // active workspace's name.
            string url = $"ProcedureManagment/{activeWorkspace.Value.Name}/{data.ProcedureIdentifier}/delete-procedure";
            GenericNetwork<string>.Get
            (
                onSubmitResult: deferred.Resolve,
                onError: OnDeleteItemFailed(deferred),
                url: url,
                runInCoroutine: true,
                timeOut : 20000
            );
            return deferred.Promise;
        }

        private Action<HTTPResponse> OnUpdateDigitalTwinFailed(Deferred<Procedure> deferred)
        {
            return (response) =>
            {
                // The HTTP status code and message travel with the rejection so callers can tell
                // failure kinds apart.
                deferred.Reject(new Data.DigitalTwinUploadFailed(response.StatusCode, response.Message));
            };
        }

        private Action<FileData> OnUploadFinished(Deferred<FileData> deferred)
        {
            return (data) =>
            {
                // A null result counts as a failed upload, so the promise is rejected rather than
                // resolved with null.
                if (data is null)
                {
                    deferred.Reject(new Exception("Failed to upload file"));
                    return;
                }
                deferred.Resolve(data);
            };
        }

        private Action<long, long> OnProgressChanged(Deferred<FileData> deferred, string message)
        {
            // Turns the two counts into a 0–1 fraction. The float cast avoids integer division:
            // 512 of 2048 gives 0.25. A zero length reports 1 instead of dividing by zero.
            return (uploaded, length) => deferred.BroadcastProgress(message, length != 0 ? uploaded / (float)length : 1);
        }

        private Action<HTTPResponse> OnDeleteItemFailed(Deferred<string> deferred)
        {
            return (response) =>
            {
                deferred.Reject(new DeleteItemFailed(response.StatusCode, response.Message));
            };
        }

        /// <summary>
        /// Rejection reason for DeleteItem that keeps the HTTP status code alongside the response
        /// message.
        /// </summary>
        public class DeleteItemFailed : Exception
        {
            public int StatusCode;
            public DeleteItemFailed(int statusCode, string message) : base(message)
            {
                StatusCode = statusCode;
            }

            public override string ToString()
            {
                // base.ToString() adds the exception type, message and stack trace after the
                // status code line.
                return $"Failed to delete item.\nStatus code: {StatusCode}\nMessage: {base.ToString()}";
            }
        }
    }
}
