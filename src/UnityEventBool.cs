/*
 * Non-generic bool UnityEvent, serializable so Unity's Inspector can show it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventBool : UnityEvent<bool> { }
