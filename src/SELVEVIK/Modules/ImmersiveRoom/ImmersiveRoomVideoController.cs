/*
 * Gives the video viewer and video controller their own shared set of variables at Start, then
 * turns load requests into an event on that set.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    public class ImmersiveRoomVideoController : MonoBehaviour
    {
        [SerializeField] private VideoControlsViewer videoViewer;
        [SerializeField] private VideoController videoController;
        private ScriptableEventInvoker<string, bool> onVideoLoadingRequest;

        private void Start()
        {
            VideoController.VideoControllerVariables variables = videoController.MakeUnique();

            videoViewer.MakeUnique(variables);
            onVideoLoadingRequest = new ScriptableEventInvoker<string, bool>(variables.onVideoLoadingRequest);

            videoViewer.gameObject.SetActive(true);
            videoController.gameObject.SetActive(true);
        }

        /// <summary>
        /// Must only be called after Start, because the invoker is created there.
        /// </summary>
        public void LoadVideo(string videoPath)
        {
            onVideoLoadingRequest.Invoke(videoPath, false);
        }
    }
}
