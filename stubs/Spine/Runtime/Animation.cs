// Stand-in for the Spine runtime's Animation, its timelines (only the event timeline carries data here:
// nothing is posed), Event and EventData.
using System;

namespace Spine
{
    /// <summary>
    /// Empty here; the Spine runtime's Timeline declares Apply, so nothing is posed.
    /// </summary>
    public interface Timeline
    {
    }

    public class Animation
    {
        private readonly string name;

        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
            // Null timelines give an empty list here; the Spine runtime throws
            // ArgumentNullException.
            Timelines = timelines ?? new ExposedList<Timeline>();
            Duration = duration;
        }

        public string Name { get { return name; } }
        public float Duration { get; set; }
        public ExposedList<Timeline> Timelines { get; set; }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>The events of an animation, one a frame: Frames[i] is the time of Events[i], in time order.</summary>
    public class EventTimeline : Timeline
    {
        private readonly float[] frames;
        private readonly Event[] events;

        public EventTimeline(int frameCount)
        {
            frames = new float[frameCount];
            events = new Event[frameCount];
        }

        public int FrameCount { get { return frames.Length; } }
        public float[] Frames { get { return frames; } }
        public Event[] Events { get { return events; } }

        public void SetFrame(int frameIndex, Event e)
        {
            frames[frameIndex] = e.Time;
            events[frameIndex] = e;
        }
    }

    public class EventData
    {
        private readonly string name;

        public EventData(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
        }

        public string Name { get { return name; } }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public override string ToString()
        {
            return name;
        }
    }

    public class Event
    {
        private readonly EventData data;
        private readonly float time;

        public Event(float time, EventData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.time = time;
            this.data = data;
            // Copies the data's values; the Spine runtime's constructor leaves Int, Float and
            // String at their defaults.
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public EventData Data { get { return data; } }
        public float Time { get { return time; } }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public override string ToString()
        {
            return data.Name;
        }
    }
}
