// Stand-in for the Spine runtime's AnimationState, TrackEntry and AnimationStateData (real: the tracks, their
// times, queued entries, completion, the animations' events and the listener callbacks; plain: no pose is
// applied and mixing blends nothing, a mix duration is only kept).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class AnimationStateData
    {
        private readonly Dictionary<KeyValuePair<Animation, Animation>, float> mixes = new Dictionary<KeyValuePair<Animation, Animation>, float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null)
            {
                throw new ArgumentNullException("skeletonData");
            }
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = SkeletonData.FindAnimation(fromName);
            if (from == null)
            {
                throw new ArgumentException("Animation not found: " + fromName, "fromName");
            }
            Animation to = SkeletonData.FindAnimation(toName);
            if (to == null)
            {
                throw new ArgumentException("Animation not found: " + toName, "toName");
            }
            SetMix(from, to, duration);
        }

        public void SetMix(Animation from, Animation to, float duration)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            mixes[new KeyValuePair<Animation, Animation>(from, to)] = duration;
        }

        /// <summary>The mix duration set for the pair, else DefaultMix.</summary>
        public float GetMix(Animation from, Animation to)
        {
            float duration;
            if (from != null && to != null && mixes.TryGetValue(new KeyValuePair<Animation, Animation>(from, to), out duration))
            {
                return duration;
            }
            return DefaultMix;
        }
    }

    /// <summary>One animation played on a track: its times and its listeners.</summary>
    public class TrackEntry
    {
        internal float completeAt;
        internal float trackEnd = float.MaxValue;
        internal bool delayDone = true;
        internal float waited;
        internal bool advanced;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        /// <summary>
        /// For an entry queued behind another (AddAnimation): the seconds it starts after the entry before it
        /// completes (a looping one: its next loop's end). For one added to an empty track: the seconds it waits
        /// before its time runs.
        /// </summary>
        public float Delay { get; set; }
        /// <summary>Seconds since the entry started, scaled by its TimeScale and the state's.</summary>
        public float TrackTime { get; set; }
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        /// <summary>The animation time when the entry was last updated; -1 before its first update.</summary>
        public float AnimationLast { get; set; } = -1f;
        public float TimeScale { get; set; } = 1f;
        public float Alpha { get; set; } = 1f;
        /// <summary>Kept only: nothing is blended.</summary>
        public float MixDuration { get; set; }
        /// <summary>The entry queued to play after this one, or null.</summary>
        public TrackEntry Next { get; internal set; }

        /// <summary>TrackTime mapped into AnimationStart..AnimationEnd: wrapped when looping, else held at the end.</summary>
        public float AnimationTime
        {
            get
            {
                if (Loop)
                {
                    float duration = AnimationEnd - AnimationStart;
                    return duration == 0f ? AnimationStart : TrackTime % duration + AnimationStart;
                }
                return Math.Min(TrackTime + AnimationStart, AnimationEnd);
            }
        }

        /// <summary>True once the track time has reached the animation's length: after one loop for a looping entry.</summary>
        public bool IsComplete { get { return TrackTime >= AnimationEnd - AnimationStart; } }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Interrupt;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Dispose;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        internal void OnStart() { Start?.Invoke(this); }
        internal void OnInterrupt() { Interrupt?.Invoke(this); }
        internal void OnEnd() { End?.Invoke(this); }
        internal void OnDispose() { Dispose?.Invoke(this); }
        internal void OnComplete() { Complete?.Invoke(this); }
        internal void OnEvent(Spine.Event e) { Event?.Invoke(this, e); }

        public override string ToString()
        {
            return Animation == null ? "<none>" : Animation.Name;
        }
    }

    /// <summary>
    /// Plays animations on numbered tracks. Update(delta) advances each track's current entry by
    /// delta * TimeScale * entry.TimeScale; an entry fires Complete when its track time reaches the animation's
    /// length (each loop for a looping one), the events of its animation's EventTimeline as the time passes
    /// them, and the next queued entry starts when it is due. Callbacks run after the state has changed: the
    /// entry's own listeners first, then the state's.
    /// </summary>
    public class AnimationState
    {
        private static readonly Animation emptyAnimation = new Animation("<empty>", new ExposedList<Timeline>(), 0f);

        private readonly AnimationStateData data;
        private readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
        private readonly Queue<Action> pending = new Queue<Action>();
        private bool draining;

        public AnimationState(AnimationStateData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }
        /// <summary>The current entry of each track, null where a track is empty.</summary>
        public ExposedList<TrackEntry> Tracks { get { return tracks; } }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Interrupt;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Dispose;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        #region tracks
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
        }

        /// <summary>Plays the animation on the track at once, replacing the current entry and dropping the queued ones.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, findAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = set(trackIndex, animation, loop);
            drain();
            return entry;
        }

        /// <summary>Queues the animation after the last entry of the track (see TrackEntry.Delay); on an empty track it starts at once.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return AddAnimation(trackIndex, findAnimation(animationName), loop, delay);
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackEntry entry = add(trackIndex, animation, loop, delay);
            drain();
            return entry;
        }

        /// <summary>Replaces the track's entries with an empty animation that leaves the track once mixDuration has passed.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = set(trackIndex, emptyAnimation, false);
            entry.MixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            drain();
            return entry;
        }

        /// <summary>Queues an empty animation that leaves the track once mixDuration has passed after it starts.</summary>
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            TrackEntry entry = add(trackIndex, emptyAnimation, false, delay);
            entry.MixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            drain();
            return entry;
        }

        /// <summary>Empties the track: the current entry ends and the queued ones are dropped.</summary>
        public void ClearTrack(int trackIndex)
        {
            clear(trackIndex);
            drain();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                clear(i);
            }
            tracks.Clear();
            drain();
        }
        #endregion

        #region update
        /// <summary>Advances every track by delta seconds (times TimeScale) and then runs the callbacks that fell due.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                updateTrack(i, delta);
            }
            drain();
        }

        private void updateTrack(int index, float delta)
        {
            TrackEntry current = tracks.Items[index];
            while (current != null)
            {
                float d = delta * current.TimeScale;
                if (!current.delayDone)
                {
                    current.waited += d;
                    if (current.waited < current.Delay)
                    {
                        return;
                    }
                    d = current.waited - current.Delay;
                    current.delayDone = true;
                }
                float from = current.TrackTime;
                float to = from + d;
                TrackEntry next = current.Next;
                if (next != null && to >= next.completeAt + next.Delay)
                {
                    float reach = Math.Max(next.completeAt + next.Delay, from);
                    advance(current, from, reach);
                    delta = current.TimeScale == 0f ? 0f : (to - reach) / current.TimeScale;
                    tracks.Items[index] = next;
                    next.delayDone = true;
                    queue(Kind.Interrupt, current);
                    queue(Kind.Start, next);
                    queue(Kind.End, current);
                    queue(Kind.Dispose, current);
                    current.Next = null;
                    current = next;
                    continue;
                }
                advance(current, from, to);
                if (current.Next == null && current.TrackTime >= current.trackEnd)
                {
                    clear(index);
                }
                return;
            }
        }

        /// <summary>Moves the entry's track time to 'to' and queues the events and completions passed on the way, in time order.</summary>
        private void advance(TrackEntry entry, float from, float to)
        {
            bool first = !entry.advanced;
            Func<float, bool> passed = x => (x > from || (first && x >= from)) && x <= to;
            List<KeyValuePair<float, Spine.Event>> hits = new List<KeyValuePair<float, Spine.Event>>();
            float duration = entry.AnimationEnd - entry.AnimationStart;
            bool looping = entry.Loop && duration > 0f;
            foreach (Timeline timeline in entry.Animation.Timelines)
            {
                EventTimeline events = timeline as EventTimeline;
                if (events == null)
                {
                    continue;
                }
                for (int i = 0; i < events.FrameCount; i++)
                {
                    float time = events.Frames[i];
                    if (time < entry.AnimationStart || time > entry.AnimationEnd)
                    {
                        continue;
                    }
                    float offset = time - entry.AnimationStart;
                    if (!looping)
                    {
                        if (passed(offset))
                        {
                            hits.Add(new KeyValuePair<float, Spine.Event>(offset, events.Events[i]));
                        }
                        continue;
                    }
                    for (int k = Math.Max(0, (int)Math.Floor((from - offset) / duration)); offset + k * duration <= to; k++)
                    {
                        if (passed(offset + k * duration))
                        {
                            hits.Add(new KeyValuePair<float, Spine.Event>(offset + k * duration, events.Events[i]));
                        }
                    }
                }
            }
            if (looping)
            {
                for (int n = Math.Max(1, (int)Math.Floor(from / duration)); n * duration <= to; n++)
                {
                    if (passed(n * duration))
                    {
                        hits.Add(new KeyValuePair<float, Spine.Event>(n * duration, null));
                    }
                }
            }
            else if (to >= duration && (first || from < duration))
            {
                hits.Add(new KeyValuePair<float, Spine.Event>(Math.Max(duration, from), null));
            }
            entry.TrackTime = to;
            entry.AnimationLast = entry.AnimationTime;
            entry.advanced = true;
            foreach (KeyValuePair<float, Spine.Event> hit in hits.OrderBy(h => h.Key).ThenBy(h => h.Value == null ? 1 : 0))
            {
                Spine.Event e = hit.Value;
                if (e == null)
                {
                    queue(Kind.Complete, entry);
                }
                else
                {
                    pending.Enqueue(() =>
                    {
                        entry.OnEvent(e);
                        Event?.Invoke(entry, e);
                    });
                }
            }
        }
        #endregion

        #region internals
        private Animation findAnimation(string animationName)
        {
            Animation animation = data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return animation;
        }

        private TrackEntry expandToIndex(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("trackIndex", "trackIndex must be >= 0.");
            }
            while (tracks.Count <= index)
            {
                tracks.Add(null);
            }
            return tracks.Items[index];
        }

        private TrackEntry newEntry(int trackIndex, Animation animation, bool loop, TrackEntry last)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation");
            }
            return new TrackEntry
            {
                Animation = animation,
                TrackIndex = trackIndex,
                Loop = loop,
                AnimationEnd = animation.Duration,
                MixDuration = last == null ? 0f : data.GetMix(last.Animation, animation)
            };
        }

        private TrackEntry set(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry current = expandToIndex(trackIndex);
            TrackEntry entry = newEntry(trackIndex, animation, loop, current);
            tracks.Items[trackIndex] = entry;
            if (current != null)
            {
                disposeNext(current);
                queue(Kind.Interrupt, current);
                queue(Kind.Start, entry);
                queue(Kind.End, current);
                queue(Kind.Dispose, current);
            }
            else
            {
                queue(Kind.Start, entry);
            }
            return entry;
        }

        private TrackEntry add(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackEntry last = expandToIndex(trackIndex);
            if (last == null)
            {
                TrackEntry first = newEntry(trackIndex, animation, loop, null);
                first.Delay = delay;
                first.delayDone = delay <= 0f;
                tracks.Items[trackIndex] = first;
                queue(Kind.Start, first);
                return first;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            TrackEntry entry = newEntry(trackIndex, animation, loop, last);
            entry.Delay = delay;
            float duration = last.AnimationEnd - last.AnimationStart;
            entry.completeAt = last.Loop && duration > 0f ? duration * ((float)Math.Floor(last.TrackTime / duration) + 1f) : Math.Max(duration, last.TrackTime);
            last.Next = entry;
            return entry;
        }

        private void clear(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            disposeNext(current);
            tracks.Items[trackIndex] = null;
            queue(Kind.End, current);
            queue(Kind.Dispose, current);
        }

        private void disposeNext(TrackEntry entry)
        {
            for (TrackEntry next = entry.Next; next != null; next = next.Next)
            {
                queue(Kind.Dispose, next);
            }
            entry.Next = null;
        }

        private enum Kind { Start, Interrupt, End, Dispose, Complete }

        private void queue(Kind kind, TrackEntry entry)
        {
            pending.Enqueue(() => fire(kind, entry));
        }

        private void fire(Kind kind, TrackEntry entry)
        {
            switch (kind)
            {
                case Kind.Start:
                    entry.OnStart();
                    Start?.Invoke(entry);
                    break;
                case Kind.Interrupt:
                    entry.OnInterrupt();
                    Interrupt?.Invoke(entry);
                    break;
                case Kind.End:
                    entry.OnEnd();
                    End?.Invoke(entry);
                    break;
                case Kind.Dispose:
                    entry.OnDispose();
                    Dispose?.Invoke(entry);
                    break;
                case Kind.Complete:
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                    break;
            }
        }

        private void drain()
        {
            if (draining)
            {
                return;
            }
            draining = true;
            try
            {
                while (pending.Count > 0)
                {
                    pending.Dequeue()();
                }
            }
            finally
            {
                draining = false;
            }
        }
        #endregion
    }
}
