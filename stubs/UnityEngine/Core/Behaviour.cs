// Stand-in for the Unity engine (UnityEngine.Behaviour): a component that can be enabled and
// disabled; OnEnable/OnDisable follow its enabled flag while its object is active.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Behaviour
    {
        internal bool m_Enabled = true;

        /// <summary>OnEnable was sent and OnDisable not since.</summary>
        internal bool m_EnableSent;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Destroyed || !m_Awoken || m_GameObject == null || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Player.Enable(this);
                }
                else
                {
                    Player.Disable(this);
                }
            }
        }

        /// <summary>From its OnEnable to its OnDisable, as in the engine: not yet in its Awake.</summary>
        public bool isActiveAndEnabled => m_EnableSent && m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal virtual void SendOnEnable() { }

        internal virtual void SendOnDisable() { }
    }
}
