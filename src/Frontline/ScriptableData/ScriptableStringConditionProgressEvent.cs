/*
 * Scriptable event asset whose single payload is a LoadingToastRequestData object. That object
 * bundles a message with an end condition, a progress function and a cancel callback.
 */
using System;

namespace Frontline.ScriptableData
{
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<string, Func<bool>, Func<float>, Action>")]
    public class ScriptableStringConditionProgressEvent : Events.ScriptableEvent<LoadingToastRequestData>
    {
        
    }

    public class LoadingToastRequestData
    {
        public string Message;
        public Func<bool> EndCondition;
        public Func<float> ProgressFunc;
        public Action OnCancel;
    }
}
