namespace  Frontline.ScriptableData
{
    /// <summary>
    /// Simple ScriptableEvent of an int and a bool value.<br/>
    /// Menu is : Scriptable Events/Event<int, bool>
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = ("Scriptable Events/Event<int, bool>"))]
    public class ScriptableIntBoolEvent : Events.ScriptableEvent<int, bool>
    {
        
    }
}
