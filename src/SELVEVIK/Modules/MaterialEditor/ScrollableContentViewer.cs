/*
 * Scrolls a ScrollRect so that a world position received through a scriptable event comes into
 * view, tweening the vertical scrollbar rather than setting it at once. The handler defers the
 * scroll through the In/Seconds/Call chain, so the content's corners are read when the scroll
 * runs.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SELVEVIK.Modules.MaterialEditor
{
	public class ScrollableContentViewer : MonoBehaviour
	{
		[SerializeField] private ScriptableEventListener<Vector3> scrollToLocationEvent = default;
		[SerializeField] private ScrollRect scrollRect = default;

		private void Start()
		{
			scrollToLocationEvent += OnScrollToLocationEvent;
		}

		private void OnDestroy()
		{
			scrollToLocationEvent -= OnScrollToLocationEvent;
		}

		private void OnScrollToLocationEvent(Vector3 location)
		{
			this.In(.2f).Seconds().Call(() => ScrollToLocation(location));
		}

		private void ScrollToLocation(Vector3 location) { 
			var contentCorners = new Vector3[4];

			scrollRect.content.GetWorldCorners(contentCorners);

			var bottomLeft = contentCorners[0];
			var topRight = contentCorners[2];

			var height = topRight.y - bottomLeft.y;

			// This is the fraction of the content's height at which the location lies, measured
			// from the bottom. With the bottom at y 0, the top at 1000 and the location at 250, it
			// is 0.25, which the scrollbar eases to over half a second.
			var targetRatio = (location.y - bottomLeft.y) / height;

			DOTween.To(GetScrollBarValue, SetScrollBarValue, targetRatio, .5f).SetEase(Ease.InOutQuad);
		}

		private float GetScrollBarValue()
		{
			return scrollRect.verticalScrollbar.value;
		}

		private void SetScrollBarValue(float value)
		{
			scrollRect.verticalScrollbar.value = value;
		}
	}
}
