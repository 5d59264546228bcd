/*
 * One cache record: loading flags, the resolved sprite, the UI images that show it, and callbacks
 * waiting for it.
 */
using System;
using System.Collections.Generic;
using MaterialUI;
using UnityEngine;

public class ImageEntry
{
    public bool isDoneLoading = false;
    public bool IsLoading = false;

    public Sprite SpriteRef;

    public List<UnityEngine.UI.Image> holders = new List<UnityEngine.UI.Image>();

    public List<Action<Sprite>> OnDoneLoading = new List<Action<Sprite>>();
}
