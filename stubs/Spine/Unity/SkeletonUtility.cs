// Stand-in for the Spine engine plug-in's SkeletonUtility and SkeletonUtilityBone (plain: the utility only
// keeps the constraints that register with it; nothing is posed).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        private readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

        public void RegisterConstraint(SkeletonUtilityConstraint constraint)
        {
            if (!constraints.Contains(constraint))
            {
                constraints.Add(constraint);
            }
        }

        public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
        {
            constraints.Remove(constraint);
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
    }
}
