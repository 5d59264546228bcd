/*
 * Fills a 2D text node from its data: the background colour, the text, the text colour, the font
 * size and the alignment. On XR standalone it moves interaction onto the text holder's parent and
 * disables this object's collider. One frame later it makes the background a raycast target only
 * if the scrollbar is active.
 */
using Teldazo.Data.ImmersiveRoom;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
  public class TextNodeSceneObject : SceneObject2D<TextSceneObjectData>
  {
    public RTLTextMeshPro TextHolder;
    public FrontlineCustomImage TextHolderImage;
    public FrontlineScrollbar TextScrollbar;

    protected override void OnInit(TextSceneObjectData data)
    {
      TextHolderImage.gameObject.SetActive(true);
      TextHolderImage.color = data.BackgroundColor;
      TextHolder.text = data.Text;
      TextHolder.color = data.TextColor;
      TextHolder.fontSize = data.FontSize;
      TextHolder.alignment = data.textAlignment;

      OnLocalCreated();

      if (PlatformSymbols.IsXRStandAlone)
      {
        MakeInteractableInXR();
      }

      // The scrollbar check is deferred by a frame, read after the text has been assigned.
      this.In(1)
          .Frames()
          .Call(() =>
          {
            SetInteractable(TextScrollbar.gameObject.activeSelf);
          })
        ;
    }

    private void MakeInteractableInXR()
    {
      var gameObject = TextHolder.transform.parent.gameObject;
      gameObject.AddOrGetComponent<MRTKEventsHandler>();
      gameObject.AddOrGetComponent<UIBoxColliderHelper>();

      // Input now goes through the handlers added to the parent, so the root collider is turned
      // off.
      this.gameObject.GetComponent<Collider>().enabled = false;
    }

    private void SetInteractable(bool interactable)
    {
      TextHolderImage.BlockCameraRaycasting = interactable;
      TextHolderImage.raycastTarget = interactable;
    }
  }
}
