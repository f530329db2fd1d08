// Stand-in for InControl's TwoAxisInputControl: a vector a frame (magnitude at most 1) with its axes and directions.
using UnityEngine;

namespace InControl
{
    public class TwoAxisInputControl
    {
        private Vector2 value, lastValue;
        private bool state, lastState;

        public readonly OneAxisInputControl X = new OneAxisInputControl();
        public readonly OneAxisInputControl Y = new OneAxisInputControl();
        public readonly OneAxisInputControl Left = new OneAxisInputControl();
        public readonly OneAxisInputControl Right = new OneAxisInputControl();
        public readonly OneAxisInputControl Up = new OneAxisInputControl();
        public readonly OneAxisInputControl Down = new OneAxisInputControl();

        /// <summary>Circular dead zones: magnitudes up to LowerDeadZone read as 0, from UpperDeadZone on as 1.</summary>
        public float LowerDeadZone = 0f;
        public float UpperDeadZone = 1f;
        public float StateThreshold = 0f;

        public ulong UpdateTick { get; private set; }
        public Vector2 Value { get { return value; } }
        public Vector2 Vector { get { return value; } }
        public Vector2 LastValue { get { return lastValue; } }
        public bool State { get { return state; } }
        public bool LastState { get { return lastState; } }
        public bool IsPressed { get { return state; } }
        public bool WasPressed { get { return state && !lastState; } }
        public bool WasReleased { get { return !state && lastState; } }
        public bool HasChanged { get { return value != lastValue; } }

        /// <summary>Commits a frame with the given raw axes.</summary>
        public void UpdateWithAxes(float x, float y, ulong updateTick)
        {
            Vector2 v = new Vector2(x, y);
            float magnitude = v.magnitude;
            v = magnitude <= LowerDeadZone ? Vector2.zero : v * (Mathf.InverseLerp(LowerDeadZone, UpperDeadZone, magnitude) / magnitude);
            lastValue = value;
            lastState = state;
            value = v;
            state = v.magnitude > StateThreshold;
            UpdateTick = updateTick;
            X.UpdateWithValue(v.x, updateTick);
            Y.UpdateWithValue(v.y, updateTick);
            Left.UpdateWithValue(Mathf.Max(0f, -v.x), updateTick);
            Right.UpdateWithValue(Mathf.Max(0f, v.x), updateTick);
            Up.UpdateWithValue(Mathf.Max(0f, v.y), updateTick);
            Down.UpdateWithValue(Mathf.Max(0f, -v.y), updateTick);
        }

        public void ClearInputState()
        {
            value = lastValue = Vector2.zero;
            state = lastState = false;
            foreach (OneAxisInputControl c in new[] { X, Y, Left, Right, Up, Down })
            {
                c.ClearInputState();
            }
        }
    }
}
