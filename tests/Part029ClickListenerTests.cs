using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029: the click listener that tells right clicks from left clicks.
/// </summary>
public class Part029ClickListenerTests
{
    /// <summary>Raises a click as the engine's input module does: a mouse button's pointer id.</summary>
    private static void Click(GameObject target, int pointerId)
    {
        var eventData = new PointerEventData(EventSystem.current) { pointerId = pointerId };
        ExecuteEvents.Execute(target, eventData, ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void ClickListener_TellsRightClicksFromLeftClicks()
    {
        Player.Reset();
        var listener = new GameObject("Item").AddComponent<ClickListener>();
        listener.OnMouseRightClick = listener.OnMouseRightClick ?? new UnityEvent();
        listener.OnClick = listener.OnClick ?? new UnityEvent();
        int rightClicks = 0, clicks = 0;
        listener.OnMouseRightClick.AddListener(() => rightClicks++);
        listener.OnClick.AddListener(() => clicks++);
        Player.Step();

        Click(listener.gameObject, PointerInputModule.kMouseRightId);
        Assert.Equal((1, 0), (rightClicks, clicks));

        Click(listener.gameObject, PointerInputModule.kMouseLeftId);
        Assert.Equal((1, 1), (rightClicks, clicks));
    }
}
