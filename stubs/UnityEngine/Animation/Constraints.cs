// Stand-in for the engine's animation constraints (UnityEngine.Animations): the position constraint
// holds its sources, offset and state. The engine stand-in does not evaluate constraints.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }

        public float weight { get; set; }
    }

    public class PositionConstraint : Behaviour
    {
        private readonly List<ConstraintSource> m_Sources = new List<ConstraintSource>();

        public bool constraintActive { get; set; }

        public bool locked { get; set; }

        public Vector3 translationOffset { get; set; }

        public int sourceCount => m_Sources.Count;

        public int AddSource(ConstraintSource source)
        {
            m_Sources.Add(source);
            return m_Sources.Count - 1;
        }

        public void RemoveSource(int index) => m_Sources.RemoveAt(index);
    }
}
