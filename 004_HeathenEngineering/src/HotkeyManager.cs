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

        if (binding.Control && !controlKeys.Any(Input.GetKey))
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
            default: return key.ToString();
        }
    }
}
