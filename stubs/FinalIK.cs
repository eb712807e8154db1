// Stand-in for Final IK's AimIK (RootMotion.FinalIK): holds the aim solver's weight and aiming transform; no solving.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    [Serializable]
    public class IKSolverAim
    {
        public float IKPositionWeight = 1f;
        public Transform transform;

        public void SetIKPositionWeight(float weight)
        {
            IKPositionWeight = Math.Clamp(weight, 0f, 1f);
        }
    }
}
