/*
 * Adds a ZeroStateManager to the given object, copies this component's relativeGuids onto it and
 * then calls Setup, doing neither if AddComponent returns null.
 */
namespace SELVEVIK {
    using SELVEVIK.Managers;
    using UnityEngine;

    public class AddZeroState : MonoBehaviour {
        [SerializeField] private bool relativeGuids;

        public void Add(GameObject gameObject) {
            var zeroState = gameObject.AddComponent<ZeroStateManager>();
            if (zeroState == null) {
                return;
            }

            zeroState.relativeGuids = this.relativeGuids;
            zeroState.Setup();
        }
    }
}
