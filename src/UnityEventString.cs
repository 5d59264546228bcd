/*
 * Non-generic string UnityEvent, serializable so Unity's Inspector can show it.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

[Serializable]
public class UnityEventString : UnityEvent<string> { }
