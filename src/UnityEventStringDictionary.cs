/*
 * UnityEvent taking two strings, serializable for Inspector-assigned listeners.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

[Serializable]
public class UnityEventStringDictionary : UnityEvent<string, string> { }
