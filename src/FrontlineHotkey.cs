/*
 * Drives an on-screen hotkey badge: its label shows the name that HotkeyManager gives for the
 * chosen key, and every frame it polls that key to restyle and animate the badge. Because of
 * ExecuteInEditMode, Start and Update also run in the editor, and OnValidate refreshes the label
 * while inspector values change. A press switches the badge to pressed colors and plays a short
 * scale pulse; a release restores the idle colors and scale.
 */
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData;
using SELVEVIK.FunctionalPatterns;
using DG.Tweening;
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class FrontlineHotkey : MonoBehaviour
{
    [SerializeField] private FrontlineText hotkeyText;
    [SerializeField] private HotKey selectedHotKey;
    [SerializeField] private FrontlineImage relevantImage;

    private void Start()
    {
        UpdateHotkeyText();
    }

    private void Update()
    {
        HandleHotkeyPress();
    }

    // Public method so devs can call it from inspector
    public void SetHotKey(HotKey newHotKey)
    {
        selectedHotKey = newHotKey;
        UpdateHotkeyText();
    }

    private void UpdateHotkeyText()
    {
        string keyName = HotkeyManager.GetHotKeyName(selectedHotKey);
        hotkeyText.text = keyName;
    }

    private void OnValidate()
    {
        UpdateHotkeyText();
    }

    private void HandleHotkeyPress()
    {
        // The down check comes first, so if both report true in the same frame, only the press
        // styling is applied.
        if (HotkeyManager.IsKeyDown(selectedHotKey))
        {
            HandleKeyDown();
        }
        else if (HotkeyManager.IsKeyUp(selectedHotKey))
        {
            HandleKeyUp();
        }
    }

    private void HandleKeyUp()
    {
        relevantImage.Color = ColorPalette.Type.CheckBox;
        hotkeyText.FontColor = ContentColor.Dark;
        hotkeyText.ApplyStyle();
        relevantImage.ApplyStyle();
        // Stopping any running tweens on the transform keeps a release from fighting an unfinished
        // press pulse, and the reverse.
        relevantImage.transform.DOKill();
        relevantImage.transform.DOScale(Vector3.one, .1f);
    }

    private void HandleKeyDown()
    {
        relevantImage.Color = ColorPalette.Type.ClassicButton;
        hotkeyText.FontColor = ContentColor.Bright;
        hotkeyText.ApplyStyle();
        relevantImage.ApplyStyle();
        relevantImage.transform.DOKill();
        // The badge grows to 1.1x over 0.1s, and the completion callback then shrinks it back to
        // 1x over another 0.1s.
        var scaleP = relevantImage.transform.DOScale(Vector3.one * 1.1f, .1f);
        scaleP.OnComplete(() =>
        {
            relevantImage.transform.DOScale(Vector3.one, .1f);
        });
    }
}
