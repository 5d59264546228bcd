/*
 * Pairs a name string with a Unity sprite image.
 */
using System;
using UnityEngine;

[Serializable]
public class IconPrefab {
    public string Name;
    public Sprite Image;
}
