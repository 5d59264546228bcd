/*
 * Scriptable event asset raising two strings and an Action callback, created from the Unity asset
 * menu.
 */
using System;

namespace Frontline.ScriptableData
{
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<string, string, Action>")]
    public class ScriptablePopupRequestEvent: Events.ScriptableEvent<string, string, Action>
    {
        
    }
}
