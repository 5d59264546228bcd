using UnityEngine;

namespace HighlightingSystem.Demo
{
	/// <summary>
	/// This component demonstrates the simplest way to use the HighlightingSystem.
	/// It is suitable for testing and rapid prototyping.
	/// </summary>
	public class HighlighterHover : MonoBehaviour
	{
		public Color hoverColor = Color.red;
		

		// This function is called when user hover the mouse cursor over the Collider.
		public void OnHover(RaycastHit hitInfo)
		{
			Transform hitTransform = hitInfo.collider.transform;
			if (hitTransform == null)
			{
				return;
			}
			// Searches this object and its parents, so a collider on a child still finds the
			// Highlighter above it.
			Highlighter highlighter = hitTransform.GetComponentInParent<Highlighter>();
			if (highlighter == null)
			{
				return;
			}
			highlighter.Hover(hoverColor);
		}
	}
}
