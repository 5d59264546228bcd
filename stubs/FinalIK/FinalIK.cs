// Stand-in for Final IK (RootMotion.FinalIK): the IK components and their solvers hold their bones and
// weights; no pose is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public abstract class IKSolver
    {
        [Range(0f, 1f)]
        public float IKPositionWeight = 1f;

        public void SetIKPositionWeight(float weight) => IKPositionWeight = Mathf.Clamp01(weight);

        [Serializable]
        public class Bone
        {
            public Transform transform;

            public Bone()
            {
            }

            public Bone(Transform transform)
            {
                this.transform = transform;
            }
        }
    }

    [Serializable]
    public class IKSolverTrigonometric : IKSolver
    {
        public Bone bone1 = new Bone();
        public Bone bone2 = new Bone();
        public Bone bone3 = new Bone();
    }

    [Serializable]
    public class IKSolverLimb : IKSolverTrigonometric
    {
    }

    [Serializable]
    public class IKSolverLookAt : IKSolver
    {
        [Serializable]
        public class LookAtBone : Bone
        {
            public LookAtBone()
            {
            }

            public LookAtBone(Transform transform) : base(transform)
            {
            }
        }

        public LookAtBone[] spine = new LookAtBone[0];
    }

    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
    }

    public class LimbIK : IK
    {
        public IKSolverLimb solver = new IKSolverLimb();

        public override IKSolver GetIKSolver() => solver;
    }

    public class LookAtIK : IK
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        public override IKSolver GetIKSolver() => solver;
    }
}
