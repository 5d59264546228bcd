using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Answers whether a hotkey is held, pressed or released this frame, and names its keys for labels
/// and tooltips. While an input field has the focus the hotkeys are off, so typing triggers none.
/// </summary>
public static class HotkeyManager
{
    /// <summary>
    /// A hotkey's keys: any one of Keys, with Control held too where Control is set.
    /// </summary>
    private class KeyBinding
    {
        public readonly bool Control;
        public readonly KeyCode[] Keys;
        /// <summary>Not while Control is held (the key with Control is another hotkey).</summary>
        public bool WithoutControl;

        public KeyBinding(bool control, params KeyCode[] keys)
        {
            Control = control;
            Keys = keys;
        }
    }

    private static readonly KeyCode[] controlKeys = { KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftCommand, KeyCode.RightCommand };

    /// <summary>
    /// The hotkeys whose names or callers say their keys. The others have none here: they are never held and
    /// their name is empty.
    /// </summary>
    private static readonly Dictionary<HotKey, KeyBinding> bindings = new Dictionary<HotKey, KeyBinding>
    {
        { HotKey.Alt, new KeyBinding(false, KeyCode.LeftAlt, KeyCode.RightAlt) },
        { HotKey.Control, new KeyBinding(false, controlKeys) },
        { HotKey.Shift, new KeyBinding(false, KeyCode.LeftShift, KeyCode.RightShift) },
        { HotKey.Escape, new KeyBinding(false, KeyCode.Escape) },
        { HotKey.Delete, new KeyBinding(false, KeyCode.Delete) },
        { HotKey.Enter, new KeyBinding(false, KeyCode.Return, KeyCode.KeypadEnter) },
        { HotKey.Copy, new KeyBinding(true, KeyCode.C) },
        { HotKey.Cut, new KeyBinding(true, KeyCode.X) },
        { HotKey.Paste, new KeyBinding(true, KeyCode.V) },
        { HotKey.MoveForward, new KeyBinding(false, KeyCode.W) },
        { HotKey.MoveBackward, new KeyBinding(false, KeyCode.S) },
        { HotKey.MoveLeft, new KeyBinding(false, KeyCode.A) },
        { HotKey.MoveRight, new KeyBinding(false, KeyCode.D) },
        { HotKey.MoveForwardArrow, new KeyBinding(false, KeyCode.UpArrow) },
        { HotKey.MoveBackwardArrow, new KeyBinding(false, KeyCode.DownArrow) },
        { HotKey.Undo, new KeyBinding(true, KeyCode.Z) },
        { HotKey.Redo, new KeyBinding(true, KeyCode.Y) },
        // The keys their callers name: the tools on T, R and X (037's movement controls and
        // extract controller), the animation builder's Ctrl+S and Space.
        { HotKey.MoveTool, new KeyBinding(false, KeyCode.T) },
        { HotKey.RotateTool, new KeyBinding(false, KeyCode.R) },
        { HotKey.ExtractTool, new KeyBinding(false, KeyCode.X) },
        { HotKey.SaveAnimation, new KeyBinding(true, KeyCode.S) },
        { HotKey.PlayPauseAnimationPreview, new KeyBinding(false, KeyCode.Space) },
        // The parts list's clicks (037's ShowInPartsListManager): a part is selected by a left
        // click, added to the selection by a Ctrl click (its "CTRL click", which is then no plain
        // click); the camera turns on the left button and pans on the right (037's camera), so
        // those hold the view still.
        { HotKey.SelectPartSingle, new KeyBinding(false, KeyCode.Mouse0) { WithoutControl = true } },
        { HotKey.SelectPartAdditive, new KeyBinding(false, controlKeys) },
        { HotKey.SelectAdditiveToggle, new KeyBinding(false, KeyCode.Mouse0) { WithoutControl = true } },
        { HotKey.SelectAdditiveToTopLevel, new KeyBinding(false, KeyCode.LeftShift, KeyCode.RightShift) },
        { HotKey.DigitalTwinEditorAdditive, new KeyBinding(false, controlKeys) },
        { HotKey.CopyClippingVolume, new KeyBinding(true, KeyCode.C) },
        { HotKey.CutClippingVolume, new KeyBinding(true, KeyCode.X) },
        { HotKey.PasteClippingVolume, new KeyBinding(true, KeyCode.V) },
        { HotKey.RotateCamera, new KeyBinding(false, KeyCode.Mouse0) },
        { HotKey.Pan, new KeyBinding(false, KeyCode.Mouse1) },
        { HotKey.Zoom, new KeyBinding(false, KeyCode.Mouse2) },
        // The selection's keys: F frames it, H hides it (Shift+H isolates), Tab walks to the next
        // sibling (Shift+Tab to the one before), Enter and Backspace go down to a child and up to
        // the parent, Ctrl+D duplicates.
        { HotKey.LocateSelection, new KeyBinding(false, KeyCode.F) },
        { HotKey.ToggleVisibility, new KeyBinding(false, KeyCode.H) },
        { HotKey.IsolateAdditiveToggle, new KeyBinding(false, KeyCode.LeftShift, KeyCode.RightShift) },
        { HotKey.SelectNextSibling, new KeyBinding(false, KeyCode.Tab) },
        { HotKey.SelectPartChild, new KeyBinding(false, KeyCode.Return) },
        { HotKey.SelectPartParent, new KeyBinding(false, KeyCode.Backspace) },
        { HotKey.DuplicatePart, new KeyBinding(true, KeyCode.D) },
        // The digital twin's view: the selection tool on N, the parts list on L and the
        // subsystems on U (P and S are the screenshot and the backward move), the free flight up
        // and down on E and Q, the camera's reset on Home, Esc out of full-screen media, F1 for
        // help, Ctrl+Comma for the settings.
        { HotKey.NoTool, new KeyBinding(false, KeyCode.N) },
        { HotKey.TogglePartsCatalog, new KeyBinding(false, KeyCode.L) },
        { HotKey.ToggleSubsystems, new KeyBinding(false, KeyCode.U) },
        { HotKey.MoveUp, new KeyBinding(false, KeyCode.E) },
        { HotKey.MoveDown, new KeyBinding(false, KeyCode.Q) },
        { HotKey.ResetCamera, new KeyBinding(false, KeyCode.Home) },
        { HotKey.FullScreen, new KeyBinding(false, KeyCode.Escape) },
        { HotKey.ToggleHelp3D, new KeyBinding(false, KeyCode.F1) },
        { HotKey.ToggleSettings3D, new KeyBinding(true, KeyCode.Comma) },
        // The animation builder's Ctrl+W adds a waypoint; M closes the parts catalog's save
        // confirmation.
        { HotKey.SetPoint, new KeyBinding(false, controlKeys) },
        { HotKey.AddWaypoint, new KeyBinding(false, KeyCode.W) },
        { HotKey.M, new KeyBinding(false, KeyCode.M) },
        // Space held pans a remote-support video with the left button; Alt+C opens the recorder.
        { HotKey.DrawPanAlone, new KeyBinding(false, KeyCode.Space) },
        { HotKey.RadialMenu, new KeyBinding(false, KeyCode.LeftAlt, KeyCode.RightAlt) },
        { HotKey.ToggleRecordingPanel, new KeyBinding(false, KeyCode.C) },
        // The immersive room's objects: selected by a click or by the right controller's A button
        // (the pinch), the selected text edited on F2.
        { HotKey.Immersive_Room_Select_Scene_Object, new KeyBinding(false, KeyCode.Mouse0) },
        { HotKey.Immersive_Room_Select_Scene_Object_With_Right_PinchA, new KeyBinding(false, KeyCode.JoystickButton0) },
        { HotKey.EditMedia, new KeyBinding(false, KeyCode.F2) },
    };

    private static bool hotkeysEnabled = true;

    public static void EnableHotkeys()
    {
        hotkeysEnabled = true;
    }

    public static void DisableHotkeys()
    {
        hotkeysEnabled = false;
    }

    public static bool IsKey(HotKey hotKey)
    {
        return Check(hotKey, Input.GetKey);
    }

    public static bool IsKeyDown(HotKey hotKey)
    {
        return Check(hotKey, Input.GetKeyDown);
    }

    public static bool IsKeyUp(HotKey hotKey)
    {
        return Check(hotKey, Input.GetKeyUp);
    }

    /// <summary>
    /// The keys as a label shows them, e.g. "Ctrl+Z".
    /// </summary>
    public static string GetHotKeyName(HotKey hotKey)
    {
        if (!bindings.TryGetValue(hotKey, out KeyBinding binding))
        {
            return "";
        }

        string keyName = KeyName(binding.Keys[0]);
        return binding.Control ? "Ctrl+" + keyName : keyName;
    }

    private static bool Check(HotKey hotKey, Func<KeyCode, bool> keyState)
    {
        if (!hotkeysEnabled || !bindings.TryGetValue(hotKey, out KeyBinding binding))
        {
            return false;
        }

        if (binding.Control && !controlKeys.Any(Input.GetKey) || binding.WithoutControl && controlKeys.Any(Input.GetKey))
        {
            return false;
        }

        return binding.Keys.Any(keyState);
    }

    private static string KeyName(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.LeftControl: return "Ctrl";
            case KeyCode.LeftAlt: return "Alt";
            case KeyCode.LeftShift: return "Shift";
            case KeyCode.Escape: return "Esc";
            case KeyCode.Return: return "Enter";
            case KeyCode.Delete: return "Del";
            case KeyCode.UpArrow: return "Up";
            case KeyCode.DownArrow: return "Down";
            case KeyCode.Comma: return ",";
            case KeyCode.Mouse0: return "Left Click";
            case KeyCode.Mouse1: return "Right Click";
            case KeyCode.Mouse2: return "Middle Click";
            default: return key.ToString();
        }
    }
}
