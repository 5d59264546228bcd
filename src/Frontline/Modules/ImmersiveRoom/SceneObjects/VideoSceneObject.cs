/*
 * Defines video scene object data, with a fixed addressable name and a file schema. The component
 * loads the video from that schema's file id one frame after init.
 */
using System;
using DG.Tweening;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
  [Serializable]
  public class VideoSceneObjectData : SceneObjectData<VideoSceneObjectData>
  {
    public FileSchema FileSchema;

    protected override string AddressableName
    {
      get { return "Video Scene Object"; }
    }
  }

  public class VideoSceneObject : SceneObject2D<VideoSceneObjectData>
  {
    [SerializeField] private ImmersiveRoomVideoController videoController;

    private bool wasLoaded;
    private bool isFetching;

    protected override void OnInit(VideoSceneObjectData data)
    {
      // Repeated init calls do nothing while the deferred load is pending or after it succeeds. A
      // failed load clears only isFetching, so a later init tries again.
      if (wasLoaded || isFetching)
        return;

      isFetching = true;
      
      // to prevent from trigger gizmo while the built int controllers (bar) are still not loaded
      if (PlatformSymbols.IsXRStandAlone)
      {
        if (TryGetComponent(out Collider collider))
          collider.enabled = false;
      }
      
      this.In(1)
        .Frames()
        .Call((() =>
        {
          try
          {
            videoController.LoadVideo(data.FileSchema.FileId);
            OnLocalCreated();
            wasLoaded = true;
          }
          catch (Exception e)
          {
            // A failure is only logged. OnLocalCreated and wasLoaded are skipped, and finally
            // still clears isFetching.
            Debug.Log($"VideoSceneObject {e}");
          }
          finally
          {
            isFetching = false;
          }
        }));
    }
  }
}
