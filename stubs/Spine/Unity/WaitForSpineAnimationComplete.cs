// Stand-in for the Spine engine plug-in's WaitForSpineAnimationComplete: a yield instruction that waits until
// the track entry fires Complete.
using UnityEngine;

namespace Spine.Unity
{
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        private bool done;

        /// <summary>Waits for the entry's next Complete; a null entry does not wait.</summary>
        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null)
            {
                done = true;
                return;
            }
            trackEntry.Complete += onComplete;
        }

        public override bool keepWaiting { get { return !done; } }

        private void onComplete(TrackEntry trackEntry)
        {
            done = true;
            trackEntry.Complete -= onComplete;
        }
    }
}
