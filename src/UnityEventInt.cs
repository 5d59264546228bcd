/*
 * Non-generic int UnityEvent, serializable for Inspector-assigned listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventInt : UnityEvent<int> { }
