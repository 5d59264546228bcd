/*
 * Generic asset that holds one serialized value and raises OnValueChanged. The Value setter always
 * notifies and the validated setters skip equal values. SetWithoutNotify never notifies, and
 * FromJson replaces and announces the value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Frontline.ScriptableData.Variables
{
    public abstract class ScriptableVariable<T> : ScriptableObject
    {
        [SerializeField]
        private T value;
        public event Action<T> OnValueChanged;
        public virtual T Value 
        {
            get
            {
                return value; 
            }
            set
            {
                this.value = value;
                Notify();
            }
        }
        public void SetValueWithValidation(T value)
        {
            // Uses the type's default equality, so a variable holding 5 ignores another 5, while a
            // List counts as equal only when it is the same instance.
            if (EqualityComparer<T>.Default.Equals(this.value, value))
            {
                return;
            }
            this.value = value;
            Notify();
        }

        public void SetValueWithValidationDebug(T value) 
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value))
            {
                Debug.LogWarning($"Trying to set the same value to {name} variable" +
                    $" with value of :{value?.GetType()}:{value}:", this);
                return;
            }
            this.value = value;
            Notify();
        }

        public void SetWithoutNotify(T value)
        {
            this.value = value;
        }

        public void Notify() 
        {
            try
            {
                // A throwing listener stops the remaining listeners of this invocation; the
                // exception is logged rather than passed to the setter's caller.
                OnValueChanged?.Invoke(value);
            }
            catch (Exception e) 
            {
                Debug.LogError("Error invoking the OnValueChanged event. It is likely that some listeners were not removed: "
                    + e, this);
            }

        }

        public string ToJson() => JsonUtility.ToJson(value);

        public void FromJson(string json)
        {
            value = JsonUtility.FromJson<T>(json);
            OnValueChanged?.Invoke(value); 
        }

        /// <summary>
        /// False when nothing is subscribed, since the null result compares as false.
        /// </summary>
        public bool HasListeners => OnValueChanged?.GetInvocationList().Length > 0;
    }
}
