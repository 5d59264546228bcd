using System;
using UnityEngine;
using UnityEngine.Events;

namespace HeathenEngineering.UIX
{
    /// <summary>
    /// This is used to set Unity event wirings to have a <see cref="GameObject"/> param instead of the default bool.
    /// </summary>
    [Serializable]
    public class UnityEventGameObject : UnityEvent<GameObject> { }
}
