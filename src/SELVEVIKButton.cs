/*
 * Implements a Selectable that acts either as a plain button, raising clicked on release, or as a
 * toggle with on and off events and an onValueChanged C# event. Each state is shown by a Style
 * that can swap the background normal color, the icon and the label. The pointer handlers apply
 * the hover style, and Update applies the disabled style when interactable changes. Toggles in the
 * same ToggleGroup register in a static dictionary shared by all instances, and turning one on
 * switches the others off. A click counts on pointer up, and only while the pointer is still over
 * the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteAlways]
public class SELVEVIKButton : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Visual settings for one state. The Change flags decide whether the text, text color, icon
    /// and icon color are applied, while BackgroundColor is applied whenever the normal color is
    /// being replaced.
    /// </summary>
    [Serializable]
    public class Style
    {
        public Color TextColor = Color.black;
        public Color IconColor = Color.white;
        public Color BackgroundColor = Color.white;

        public bool ChangeText;
        public string Text;
        public bool ChangeTextColor;

        public bool ChangeIcon;
        public Sprite Icon;
        public bool ChangeIconColor;

        public bool HasData => !string.IsNullOrEmpty(Text) || Icon != null;
    }

    public bool isToggle;
    public UnityEvent onToggleOn;
    public UnityEvent onToggleOff;
    public UnityEvent clicked;
    public UnityEvent onHoverOn;
    public UnityEvent onHoverOff;
    public Image iconRef;
    public TMPro.TextMeshProUGUI textRef;

    public Style onStyle;
    public Style offStyle;
    public Style hoverStyle;
    public Style disabledStyle;
    public bool awakeIsOnState;
    public ToggleGroup toggleGroup;
    private bool _isOn;
    private bool isHover;
    private bool isPresseing;
    private bool wasInteractable;
    public Texture2D cusorIcon;
    public event Action<bool> onValueChanged;
    /// <summary>
    /// Shared by every instance; it maps each ToggleGroup to its registered toggle buttons.
    /// </summary>
    private static Dictionary<ToggleGroup, HashSet<SELVEVIKButton>> AllGroups = new Dictionary<ToggleGroup, HashSet<SELVEVIKButton>>();

    public bool isOn
    {
        get => _isOn;
        set
        {
            // For a plain button the value is stored, but only clicked fires, whatever the value
            // is.
            _isOn = value;
            if (isToggle)
                InvokeToggle(value);
			else
				InvokeButton();
        }
    }

    public void SetWithoutNotify(bool state)
    {
        // Updates the state and visuals but fires neither the toggle events nor onValueChanged.
        InvokeToggle(state, false);
    }

    protected new void Start()
	{
        base.Start();  

		_isOn = awakeIsOnState;
		// A plain button always shows onStyle.
		var currentStyle = !isToggle || isOn ? onStyle : offStyle;
        SetToggleUI(!isToggle || isOn, currentStyle);

        onToggleOn.AddListener(() =>
        {
            // An exception from an onValueChanged subscriber is logged, so the group update below
            // still runs.
            try
            {
                onValueChanged?.Invoke(true);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            if (toggleGroup != null)
            {
                // Requires this group's entry, which is added at the end of Start for toggles.
                // Setting each other member's isOn to false fires that member's own onToggleOff.
                foreach (var b in AllGroups[toggleGroup])
                {
                    if (b != this) 
						b.isOn = false;
                }
            }

        });

        onToggleOff.AddListener(() =>
        {
            onValueChanged?.Invoke(false);
        });

        if (!isToggle)
            return;

        //Fix for when SELVEVIKButton is in a alyout group that has a ToggleGroup
        if (toggleGroup == null) toggleGroup = gameObject.GetComponentInParent<ToggleGroup>();

        //Register events
        if (toggleGroup != null)
        {
            if (!AllGroups.ContainsKey(toggleGroup)) AllGroups[toggleGroup] = new HashSet<SELVEVIKButton>();
            AllGroups[toggleGroup].Add(this);
        }
    }

    private void SetIcon(Sprite sprite, Color color, bool changeSprite, bool changeColor)
    {
        if (iconRef == null)
            return;

        if (changeSprite)
            iconRef.sprite = sprite;

        if (changeColor)
            iconRef.color = color;
    }

    private void SetText(string text, Color color, bool changeText, bool changeColor)
    {
        if (textRef == null)
            return;
        if (changeText)
            textRef.text = text;
        if (changeColor)
            textRef.color = color;
    }

	private void InvokeToggle(bool state, bool notify = true)
	{
		Style style;

		_isOn = state;
		if (notify)
		{
			if (state)
				onToggleOn?.Invoke();
			else
				onToggleOff?.Invoke();
		}

		style = state ? onStyle : offStyle;

		SetToggleUI(state, style);

	}
	private void SetToggleUI(bool state, Style style, bool changeNormalColor = true)
	{
        if (style == null)
            return;


        if (changeNormalColor)
		{
            // ColorBlock is a struct, so it is rebuilt with the old values and only normalColor is
            // replaced by the style's background.
            colors = new ColorBlock
            {
                colorMultiplier = colors.colorMultiplier,
                disabledColor = colors.disabledColor,
                fadeDuration = colors.fadeDuration,
                highlightedColor = colors.highlightedColor,
                normalColor = style.BackgroundColor,
                pressedColor = colors.pressedColor,
                selectedColor = colors.selectedColor
            };
        }

        SetIcon(style.Icon, style.IconColor, style.ChangeIcon, style.ChangeIconColor);
        SetText(style.Text, style.TextColor, style.ChangeText, style.ChangeTextColor);
    }

    private void InvokeButton()
	{
        clicked?.Invoke();
	}

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        if (!interactable)
            return;

        onHoverOn?.Invoke();

        SetToggleUI(isOn, hoverStyle);
        // isHover is what OnPointerUp checks before it accepts a click.
        isHover = true;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        if (!interactable)
            return;

        onHoverOff?.Invoke();

        Style currentStyle;
        if (!isToggle || isOn)
            currentStyle = onStyle;
        else
            currentStyle = offStyle;

        SetToggleUI(isOn, currentStyle);
        isHover = false;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (!interactable)
        {
            isPresseing = false;
            return;
        }
      
        isPresseing = true;
    }

    //We are listening to this on Pointer Up and not OnPointerClick/OnPointerClick - This is to handle Drag boats
    public override void OnPointerUp(PointerEventData eventData)
    {
        // Toggles run OnDeselect before the base handler, so they do not stay in the selected
        // state after release.
        if(isToggle)
            OnDeselect(eventData);

        base.OnPointerUp(eventData);

        if (!interactable)
            return;

        isPresseing = false;
        // Releasing after the pointer has left the button cancels the click.
        if (!isHover) return;

        // Example: in a group with allowSwitchOff false, pressing the toggle that is on changes
        // nothing, while pressing one that is off turns it on and the others off. Plain buttons
        // always pass this check and fire clicked.
        if(!isToggle || toggleGroup == null || toggleGroup.allowSwitchOff || !isOn)
		{
            isOn = !isOn;
        }
	}

	private void Update()
	{
		// wasInteractable starts false, so the first Update on an interactable button applies its
		// on or off style.
		if (wasInteractable != interactable)
		{
			wasInteractable = interactable;

			if (interactable == false)
			{
				// Passing false keeps the background normal color, so the disabled look comes from
				// the icon and text only.
				SetToggleUI(isOn, disabledStyle, false);
				return;
			}

			Style currentStyle;
			if (!isToggle || isOn)
				currentStyle = onStyle;
			else
				currentStyle = offStyle;

			SetToggleUI(isOn, currentStyle, false);
		}
	}



}
