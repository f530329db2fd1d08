/*
 * Controls the arm skeleton's track 0. It sets the waiting pose at start and whenever
 * SetWaitingState is called. It plays the new-phone animation once and returns its TrackEntry, so
 * callers can watch for completion. Clear empties the track with no mix.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry {
    public class PruneTech_MachineArmController : MonoBehaviour {
        [SerializeField]
        private SkeletonAnimation qAMachineArmSkeletonAnimation;

        [Header("MAnimations")]
        [SerializeField, SpineAnimation(dataField = "qAMachineArmSkeletonAnimation")]
        private string newPhoneAnimation;

        [SerializeField, SpineAnimation(dataField = "qAMachineArmSkeletonAnimation")]
        private string armWaitingState;

        public void Start()
        {
            SetWaitingState();
        }

        public void Clear()
        {
            // Track 0 with a zero mix duration removes the current arm animation immediately.
            qAMachineArmSkeletonAnimation.AnimationState.SetEmptyAnimation(0, 0);
        }

        public void SetWaitingState()
        {
            qAMachineArmSkeletonAnimation.AnimationState.SetAnimation(0, armWaitingState, false);
        }
    
        public TrackEntry PlayNewPhoneAnimation()
        {
            // Returns the entry from SetAnimation so a caller can poll IsComplete or attach
            // events. The animation does not loop.
            return qAMachineArmSkeletonAnimation.AnimationState.SetAnimation(0, newPhoneAnimation, false);
        }
    }
}
