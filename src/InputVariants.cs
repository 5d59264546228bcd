/*
 * Declares concrete serializable subclasses of generic UnityEvent, so events carrying a Vector3,
 * GameObject, Procedure, string, Node or Texture2D can be shown and wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class UnityEventVector3 : UnityEvent<Vector3> { }
[System.Serializable] public class UnityEventGameObject : UnityEvent<GameObject> { }
[System.Serializable] public class UnityEventProcedure : UnityEvent<SELVEVIK.Data.Procedure> { }
[System.Serializable] public class UnityEventText : UnityEvent<string> { }
[System.Serializable] public class UnityEventNode : UnityEvent<SELVEVIK.Data.Node> { }
[System.Serializable] public class UnityEventTexture2D : UnityEvent<Texture2D> { }
