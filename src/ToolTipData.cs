/*
 * Carries a tooltip's text, its anchor element and its opening direction.
 */
using UnityEngine;

public class ToolTipData
{
	public string Text;
	public RectTransform UiElement;
	public Direction direction = Direction.Auto;

	public enum Direction
	{
		Auto,
		Top,
		Right,
		Left,
		Bottom
	}
}
