/*
 * Drives active state from a shared bool variable. Start subscribes for later changes and applies
 * the current value once. Each value, inverted if invertActiveState is set, then goes either to
 * this GameObject or to every non-null listed child.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Utils;
using UnityEngine;

namespace Frontline.ScriptableData
{
    public class GameObjectActiveStateController : MonoBehaviour
    {
        public enum ActiveMode { ActiveSelf, ActivateChildren}
        public ActiveMode Mode;
        public Variables.ScriptableVariable<bool> isActive;
        public bool invertActiveState = false;
        public List<GameObject> ChildrenToActivate;
        void Start()
        {
            // The subscription only reacts to later changes and is removed when this component is
            // destroyed, so the next line applies the value already present at start.
            isActive.Connect(this, SetActiveState);
            SetActiveState(isActive.Value);
        }

        void SetActiveState(bool isActiveValue) 
        {
            if(invertActiveState)
            {
                isActiveValue = !isActiveValue;
            }
            switch (Mode)
            {
                case ActiveMode.ActiveSelf:
                    gameObject.SetActive(isActiveValue);
                    break;
                case ActiveMode.ActivateChildren:
                    foreach (var child in ChildrenToActivate)
                    {
                        if (child != null)
                        {
                            child.SetActive(isActiveValue);
                        }
                    }
                    break;
            }
        }
    }
}
