/*
 * Gates a UnityEvent behind a flag: Invoke runs Actions only while IsActive is true, and the flag
 * starts false until SetActive(true) or the inspector sets it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK
{
    public class ConditionalAction : MonoBehaviour
    {
        public UnityEvent Actions;
        public bool IsActive = false;       

        public void Invoke()
        {
            if (IsActive)
            {
                Actions?.Invoke();
            }
        }

        public void SetActive(bool IsActiveParam)
        {
            IsActive = IsActiveParam;
        }
    }
}
