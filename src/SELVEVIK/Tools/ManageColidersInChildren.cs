/*
 * Records every collider under this object together with its enabled state at capture time. The
 * colliders can then be switched off together and later set back to those recorded states, rather
 * than all turned on. Capture happens in Start and again whenever GetCollders is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class ManageColidersInChildren : MonoBehaviour
    {
        public List<ColliderEntry> AllCollidersInChildren = new List<ColliderEntry>();

        void Start()
        {
            GetCollders();
        }

        public void GetCollders()
        {
            // Includes colliders on this object itself and, by default, skips inactive children.
            Collider[] children = transform.GetComponentsInChildren<Collider>();
            // Clearing first means a new capture replaces the recorded states with the current
            // ones.
            AllCollidersInChildren.Clear();
            foreach (Collider T in children)
            {
                ColliderEntry CE = new ColliderEntry();
                CE.ColliderRef = T;
                CE.IsOn = T.enabled;
                AllCollidersInChildren.Add(CE);
            }
        }

        public void SetColliderState(bool state)
        {
            if (state)
            {
                foreach (ColliderEntry CE in AllCollidersInChildren)
                {
                    // Restores each recorded state, so colliders that were off at capture stay
                    // off.
                    CE.ColliderRef.enabled = CE.IsOn;
                }
            }
            else
            {
                foreach (ColliderEntry CE in AllCollidersInChildren)
                {
                    CE.ColliderRef.enabled = false;
                }
            }
        }

        void Update()
        {
        }
    }

    [System.Serializable]
    public class ColliderEntry
    {
        public Collider ColliderRef;

        public bool IsOn = true;
    }
}
