namespace ZalveTec.Extensions
{
    public static class SpineAnimationExtensions
    {
        /// <summary>
        /// The time of the first event of that name in the animation's event timelines; false when
        /// the animation has no such event.
        /// </summary>
        public static bool GetEventTime(this Spine.Animation animation, string eventName, out float time)
        {
            foreach (Spine.Timeline timeline in animation.Timelines)
            {
                Spine.EventTimeline eventTimeline = timeline as Spine.EventTimeline;
                if (eventTimeline == null)
                {
                    continue;
                }

                for (int i = 0; i < eventTimeline.Events.Length; i++)
                {
                    if (eventTimeline.Events[i].Data.Name == eventName)
                    {
                        time = eventTimeline.Frames[i];
                        return true;
                    }
                }
            }

            time = 0f;
            return false;
        }
    }
}
