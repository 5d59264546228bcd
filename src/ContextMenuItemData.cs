/*
 * Describes one context menu entry: text, icon, click action, colors, and callbacks that decide
 * whether it is enabled and visible.
 */
using System;

public class ContextMenuItemData
{
	public Func<string> Text;
	public AppIcons.Type Icon;
	public Action Callback;
	public Func<bool> IsDisabled;
	public Func<bool> IsVisible;
	public ContentColor ContentColor = ContentColor.Dark;
	public ContentColor IconColor = ContentColor.Dark;
}
