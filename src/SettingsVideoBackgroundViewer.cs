/*
 * Drives one thumbnail in a virtual background picker. Selecting it stores its index in a shared
 * variable and publishes its sprite's texture as the current background. Every thumbnail listens
 * to the shared index, and only the one whose index matches writes the texture. SetIndex must be
 * called before Start, which highlights the thumbnail if its index is already selected. Hovering
 * scales the image up, and exit or click scales it back.
 */
using DG.Tweening;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsVideoBackgroundViewer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	[SerializeField]
	private FrontlineCustomImage virtualBackgroundImage;
	[SerializeField]
	private FrontlineCustomImage virtualBackgroundBorder;
	[SerializeField]
	private FrontlineButton virtualBackgroundButton;
	[SerializeField]
	private ScriptableVariable<Texture> currentVirtualBackground;
	[SerializeField]
	private ScriptableVariable<int> selectedVirtualBackgroundIndex;

	/// <summary>
	/// Position in the list, 0 until SetIndex is called.
	/// </summary>
	private int index;
	
	private void Awake()
	{
		virtualBackgroundButton.onValueChanged += ToggleVirtualBackground;
		selectedVirtualBackgroundIndex.Connect(this, SetCurrentVirtualBackground);
	}

	private void Start()
	{
		SetThumbnailState(selectedVirtualBackgroundIndex.Value == index);
	}

	public void SetIndex(int index)
	{
		this.index = index;
	}

	private void ToggleVirtualBackground(bool state)
	{
		SetThumbnailState(state);
		if (state)
		{
			selectedVirtualBackgroundIndex.Value = index;
			SetCurrentVirtualBackground(index);
		}
	}

	private void SetCurrentVirtualBackground(int index)
	{
		if (index == this.index)
		{
			// A thumbnail with no sprite sets the current background to null.
			currentVirtualBackground.Value = virtualBackgroundImage.sprite ? virtualBackgroundImage.sprite.texture : null;
		}
	}

	private void SetThumbnailState(bool state)
	{
		// Sets the toggle without notify so highlighting from Start does not re-enter
		// ToggleVirtualBackground.
		virtualBackgroundButton.SetIsOnWithoutNotify(state);
		virtualBackgroundBorder.borderColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Main).Normal.Color;
		virtualBackgroundBorder.enableBorder = state;
		virtualBackgroundBorder.ApplyStyle();
	}

	private void ScaleImage(float scale)
	{
		virtualBackgroundImage.transform.DOScale(scale, 0.2f);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		ScaleImage(1.1f);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		ScaleImage(1);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ScaleImage(1);
	}
}
