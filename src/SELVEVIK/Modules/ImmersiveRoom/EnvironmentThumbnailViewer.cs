/*
 * Fills one environment tile from an EnvironmentThumbnailData, showing its name and thumbnail.
 * When the tile's button is clicked, it publishes the choice to two shared scriptable variables:
 * the reference's asset GUID and the data object itself. Initialize must run before any click,
 * because the click handler reads mediaData.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;
namespace SELVEVIK.Modules.ImmersiveRoom
{
    public class EnvironmentThumbnailViewer : MonoBehaviour
    {
        #region UI

        [SerializeField]
        private FrontlineButton thumbnailButton = null;

        [SerializeField]
        private FrontlineText titleText = null;

        [SerializeField]
        private FrontlineCustomImage thumbnailImage = null;

        #endregion

        #region Events

        [Header("Events")]
        [SerializeField]
        private ScriptableVariable<string> selectedEnvironmentAddress = null;

        [SerializeField]
        private ScriptableVariable<EnvironmentThumbnailData> selectedEnvironmentData = null;

        #endregion

        #region Properties
        
        [HideInInspector]
        public EnvironmentThumbnailData mediaData;

        #endregion

        public void Initialize(EnvironmentThumbnailData data)
        {
            titleText.text = data.EnvironmentName;

            thumbnailImage.sprite = data.Thumbnail;
            // The handler reads mediaData at click time, so the values published are those from
            // the latest Initialize.
            thumbnailButton.clicked += OnThumbnailClicked;

            mediaData = data;
        }

        private void OnThumbnailClicked()
        {
            // The address published is the environment reference's asset GUID, not a path or name.
            selectedEnvironmentAddress.Value = mediaData.EnvironmentReference.AssetGUID;
            selectedEnvironmentData.Value = mediaData;
        }
    }
}
