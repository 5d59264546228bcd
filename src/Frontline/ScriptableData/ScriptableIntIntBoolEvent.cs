namespace Frontline.ScriptableData
{
    /// <summary>
    /// Simple ScriptableEvent of two int values and a bool value.<br/>
    /// Menu is : Scriptable Events/Event<int, int, bool>
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = ("Scriptable Events/Event<int, int, bool>"))]
    public class ScriptableIntIntBoolEvent : Events.ScriptableEvent<int, int, bool>
    {
        
    }
}
