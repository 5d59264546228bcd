/*
 * Fires OnDelayFinish after a delay by passing its Invoke method, the delay and this component to
 * Functions.DelayInvoke. The overload with a parameter ignores the seconds field.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK
{
    public class DelayedAction : MonoBehaviour
    {
        public UnityEvent OnDelayFinish;
        public float seconds;

        public void InvokeInSeconds()
        {
            SELVEVIK.Tools.Functions.DelayInvoke(OnDelayFinish.Invoke, seconds,this);
        }

        public void InvokeInSeconds(float secondsParam)
        {
            SELVEVIK.Tools.Functions.DelayInvoke(OnDelayFinish.Invoke, secondsParam, this);
        }
    }
}
