// Stand-in for Unity's uGUI (UnityEngine.EventSystems.UIBehaviour): the base of the UI components,
// its lifecycle messages as virtual methods that the engine stand-in calls like any MonoBehaviour's.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        /// <summary>True when the component is enabled and its GameObject active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
