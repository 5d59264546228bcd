using Frontline.ScriptableData;
using UnityEngine;

/// <summary>
///     Offers an interface for Extensions on Fl Code.
/// </summary>
public class FLCodeExtension : MonoBehaviour
{
    public bool WasRegistered;
    
    /// <summary>
    /// Runs after FLCodeEngineManager.Start, which has a lower execution order, so JintEngine
    /// exists when subclasses register.
    /// </summary>
    public void Start()
    {
        Register();
    }

    public virtual void Register()
    {
    }
}
