/*
 * Draws one breadcrumb entry: text plus an optional chevron icon, styled from the theme manager
 * and recoloured for each selection state. Start registers the item with the theme manager and
 * applies the style; the colour palette it loads is static, so every breadcrumb shares the one
 * most recently loaded. State changes pick a palette colour for text and icon, and a pointer
 * release raises OnClicked only while the pointer is still over an interactable item.
 */
using System;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class BreadcrumbsItem : Selectable, IUIPrefab
{
	#region Variables

	public string         Identifier;

	[SerializeField] private FrontlineIcon icon;
	public                   FrontlineText name;

	/// <summary>Provides control of the displayed text.</summary>
	private FrontlineText Name
	{
		get
		{
			if (name == null)
			{
				// With no text assigned, the Selectable's target graphic is used and must be a
				// FrontlineText, otherwise the cast throws.
				name = (FrontlineText)targetGraphic;
			}
			return name;
		}
	}

	/// <summary>The text displayed in the Breadcrumbs item.</summary>
	public string Text
	{
		get => Name.text;
		set => Name.text = value;
	}
	/// <summary>
	/// Shared by all items; filled by whichever item ran ApplyStyle last.
	/// </summary>
	private static ColorPaletteItem breadcrumbsColorPalette;
	/// <summary>
	/// Set on pointer enter and cleared on exit; a Selected item uses it to show the hover colour
	/// and a release uses it to decide on a click.
	/// </summary>
	private bool isHover;
	public event Action OnClicked;

	#endregion

	#region Initialization

	protected override void Start()
	{
		UIThemeManager.AddThemeableItem(this);
		// ApplyStyle runs before base.Start so the shared palette is loaded before the base class
		// does its own work.
		Name.forceColor = true;
		ApplyStyle();
		base.Start();
	}

	protected override void OnDestroy()
	{
		UIThemeManager.RemoveThemeableItem(this);
		base.OnDestroy();
	}

	#endregion

	public void ApplyStyle()
	{
		breadcrumbsColorPalette = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Breadcrumbs);
		if (icon != null)
		{
			icon.dontUpdateColor = true;
			icon.enableBorder = false;
			// The icon's colour is set by DoStateTransition instead of its own theming, hence
			// dontUpdateColor.
			icon.sprite = UIThemeManager.GetIcon(AppIcons.Type.IconChevronsRight);
		}
		Name.font = UIThemeManager.GetAppFont(TextStyles.Type.Breadcrumbs);
		TextStyle textStyle = UIThemeManager.GetTextStyle(TextStyles.Type.Breadcrumbs);
		Name.fontSize = textStyle.FontSize;
		if (textStyle.Bold) Name.fontStyle          |= FontStyles.Bold;
		if (textStyle.AllCapitals) Name.fontStyle   |= FontStyles.UpperCase;
	}

	#region Events

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		// Until some item has loaded the palette, state changes leave all colours unchanged.
		if (breadcrumbsColorPalette == null) return;
		Color paletteColor;
		switch (state)
		{
			case SelectionState.Normal:
				paletteColor = breadcrumbsColorPalette.Normal.Color;
				break;
			case SelectionState.Highlighted:
				paletteColor = breadcrumbsColorPalette.Hovered.Color;
				break;
			case SelectionState.Pressed:
				paletteColor = breadcrumbsColorPalette.Pressed.Color;
				break;
			case SelectionState.Selected:
				// A selected item that is also under the pointer shows the hover colour instead of
				// the selected one.
				paletteColor = isHover ? breadcrumbsColorPalette.Hovered.Color : breadcrumbsColorPalette.Selected.Color;
				break;
			case SelectionState.Disabled:
				paletteColor = breadcrumbsColorPalette.Disabled.Color;
				break;
			default:
				paletteColor = Color.white;
				break;
		}

		// The icon is shown and tinted only while the item is interactable; otherwise it is hidden
		// and only the text is coloured.
		if (icon != null && interactable)
		{
			if (!icon.gameObject.activeSelf)
				icon.gameObject.SetActive(true);
			icon.fillColor = paletteColor;
			icon.SetVerticesDirty();
		}
		else if (icon != null)
		{
			if (icon.gameObject.activeSelf)
				icon.gameObject.SetActive(false);
		}
		
		Name.color = paletteColor;
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (interactable)
		{
			CursorUtils.SetCursorToSelection();
		}
		isHover = true;
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		CursorUtils.SetCursorToNormal();
		isHover = false;
		base.OnPointerExit(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		// Releasing after the pointer has left the item raises no click, so a press can be
		// cancelled by dragging off it.
		if (isHover && IsInteractable())
		{
			OnClicked?.Invoke();
		}
		
		base.OnPointerUp(eventData);
	}
	#endregion
}
