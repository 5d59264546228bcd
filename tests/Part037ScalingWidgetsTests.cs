using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's widgets that size or scale an element: grown while the pointer is over it
/// (ScaleOnPointerHover), scaled down to fit the screen (ScaleFitter), a scaled rect stretched over
/// its parent (ScaledRecttransformStretcher), and a list dragged by touch (ScrollRectExtender).
/// </summary>
public class Part037ScalingWidgetsTests
{
    [Fact]
    public void AHoveredCardGrowsOnItsChosenAxes_AndShrinksBackWhenThePointerLeaves()
    {
        Player.Reset();
        var card = new GameObject("Card", typeof(RectTransform));
        card.SetActive(false);
        var hover = card.AddComponent<ScaleOnPointerHover>();
        hover.scaleZ = false;
        hover.animate = true;
        hover.animationDuration = 0.1f;
        card.SetActive(true);

        hover.OnPointerEnter(new PointerEventData(null));
        Player.RunFrames(20);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1f), card.transform.localScale);

        hover.OnPointerExit(new PointerEventData(null));
        Player.RunFrames(20);
        Assert.Equal(Vector3.one, card.transform.localScale);
    }

    [Fact]
    public void APanelTooBigForTheScreenIsScaledToNineTenthsOfIt_AndNeverAboveItsSize()
    {
        Player.Reset();
        Player.SetScreen(800, 600);
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        var panel = (RectTransform)Child("Panel", canvas.transform, false).transform;
        panel.sizeDelta = new Vector2(1000, 500);
        panel.gameObject.AddComponent<ScaleFitter>();
        panel.gameObject.SetActive(true);
        Player.Step();
        Assert.Equal(0.72f, panel.localScale.x, 3);

        panel.sizeDelta = new Vector2(400, 300);
        Player.Step();
        Assert.Equal(Vector3.one, panel.localScale);
    }

    [Fact]
    public void AScaledRectCoversItsParent_AndFollowsItsSize()
    {
        Player.Reset();
        var parent = (RectTransform)new GameObject("Frame", typeof(RectTransform)).transform;
        parent.sizeDelta = new Vector2(400, 200);
        var content = (RectTransform)Child("Content", parent, false).transform;
        content.localScale = new Vector3(0.5f, 0.5f, 1);
        content.gameObject.AddComponent<ScaledRecttransformStretcher>();
        content.gameObject.SetActive(true);
        Player.Step();
        Assert.Equal(new Vector2(800, 400), content.rect.size);

        parent.sizeDelta = new Vector2(300, 300);
        Player.Step();
        Assert.Equal(new Vector2(600, 600), content.rect.size);
    }

    [Fact]
    public void ATouchDragMovesALongListsContent_ButNotAShortOnes()
    {
        Player.Reset();
        var view = new GameObject("Scroll View", typeof(RectTransform));
        ((RectTransform)view.transform).sizeDelta = new Vector2(300, 400);
        var scroll = view.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Child("Content", view.transform).transform;
        scroll.content.sizeDelta = new Vector2(300, 1200);
        var extender = Child("Touch Drag", view.transform, false).AddComponent<ScrollRectExtender>();
        extender.ScrollRectRef = scroll;
        extender.gameObject.SetActive(true);
        Player.Step();

        extender.OnStartDrag(new Vector3(150, 100, 0));
        extender.UpdatedPointerPos(new Vector3(150, 100.5f, 0));
        extender.UpdatedPointerPos(new Vector3(150, 160, 0));
        extender.OnTouchEnd();
        Assert.Equal(60f, scroll.content.position.y, 3);

        scroll.content.sizeDelta = new Vector2(300, 200);
        extender.OnStartDrag(new Vector3(150, 100, 0));
        extender.UpdatedPointerPos(new Vector3(150, 300, 0));
        Assert.Equal(60f, scroll.content.position.y, 3);
    }
}
