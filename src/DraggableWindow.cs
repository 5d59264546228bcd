using UnityEngine;
using UnityEngine.EventSystems;

  /// <summary>
  /// Added to draggable windows that only will be dragged if the finger o cursor moves more than 5 pixel
  /// If the movement is less than this threshold the event will be propagated to the component below,
  /// it allows to click on buttons and others.
  /// </summary>
  public class DraggableWindow : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
  {
    public float dragThreshold = 5f;
    public bool isDragging;
    private Vector2 startDragPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
      startDragPosition = eventData.position;
      // Every drag starts below the threshold, so a short press still reaches the control
      // underneath.
      isDragging = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
      // Once past the threshold, e.g. 6 pixels with the default 5, the window keeps following
      // until the drag ends.
      if (!isDragging && Vector2.Distance(startDragPosition, eventData.position) > dragThreshold)
      {
        isDragging = true;
      }

      if (isDragging == false)
      {
        return;
      }

      // Perform the drag logic here
      transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      isDragging = false;
    }
  }
