/*
 * Non-generic Color UnityEvent, serializable for Inspector-assigned listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventColor : UnityEvent<Color> { }
