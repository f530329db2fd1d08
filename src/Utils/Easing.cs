namespace ZalveTec.Utils
{
    /// <summary>
    /// Polynomial easing curves. Each function maps t from 0..1 onto start..end; t is not clamped,
    /// so a t slightly past 1 on a tween's last frame gives a value slightly past the curve's end.
    /// </summary>
    public static class Easing
    {
        /// <summary>
        /// Linear is 0, so a field of this type that was never set eases linearly. New values go
        /// at the end: serialized fields store the number.
        /// </summary>
        public enum Type
        {
            Linear,
            EaseInQuad,
            EaseOutQuad,
            EaseInOutQuad,
            EaseInCubic,
            EaseOutCubic,
            EaseInOutCubic,
            EaseInQuart,
            EaseOutQuart,
            EaseInOutQuart
        }

        /// <summary>
        /// Returns start at t = 0 and end at t = 1.
        /// </summary>
        public delegate float Function(float start, float end, float t);

        /// <summary>
        /// An unknown value falls back to Linear.
        /// </summary>
        public static Function GetFunction(Type easingType)
        {
            switch (easingType)
            {
                case Type.EaseInQuad:
                    return EaseInQuad;
                case Type.EaseOutQuad:
                    return EaseOutQuad;
                case Type.EaseInOutQuad:
                    return EaseInOutQuad;
                case Type.EaseInCubic:
                    return EaseInCubic;
                case Type.EaseOutCubic:
                    return EaseOutCubic;
                case Type.EaseInOutCubic:
                    return EaseInOutCubic;
                case Type.EaseInQuart:
                    return EaseInQuart;
                case Type.EaseOutQuart:
                    return EaseOutQuart;
                case Type.EaseInOutQuart:
                    return EaseInOutQuart;
                case Type.Linear:
                default:
                    return Linear;
            }
        }

        /// <summary>
        /// The curve itself: 0 at t = 0, 1 at t = 1. Example: EaseInQuad at 0.5 gives 0.25.
        /// </summary>
        public static float EvalEasing(Type easingType, float t)
        {
            return EvalEasing(easingType, 0f, 1f, t);
        }

        public static float EvalEasing(Type easingType, float start, float end, float t)
        {
            return GetFunction(easingType)(start, end, t);
        }

        #region Curves

        private static float Linear(float start, float end, float t)
        {
            return start + (end - start) * t;
        }

        /// <summary>
        /// t².
        /// </summary>
        private static float EaseInQuad(float start, float end, float t)
        {
            return start + (end - start) * t * t;
        }

        /// <summary>
        /// -t(t - 2), the mirror of EaseInQuad: fast at first, slow at the end.
        /// </summary>
        private static float EaseOutQuad(float start, float end, float t)
        {
            return start - (end - start) * t * (t - 2f);
        }

        /// <summary>
        /// EaseInQuad on the first half, EaseOutQuad on the second; 0.5 at t = 0.5.
        /// </summary>
        private static float EaseInOutQuad(float start, float end, float t)
        {
            float delta = end - start;
            t *= 2f;
            if (t < 1f)
            {
                return start + delta * 0.5f * t * t;
            }
            t -= 1f;
            return start - delta * 0.5f * (t * (t - 2f) - 1f);
        }

        /// <summary>
        /// t³.
        /// </summary>
        private static float EaseInCubic(float start, float end, float t)
        {
            return start + (end - start) * t * t * t;
        }

        /// <summary>
        /// (t - 1)³ + 1.
        /// </summary>
        private static float EaseOutCubic(float start, float end, float t)
        {
            t -= 1f;
            return start + (end - start) * (t * t * t + 1f);
        }

        private static float EaseInOutCubic(float start, float end, float t)
        {
            float delta = end - start;
            t *= 2f;
            if (t < 1f)
            {
                return start + delta * 0.5f * t * t * t;
            }
            t -= 2f;
            return start + delta * 0.5f * (t * t * t + 2f);
        }

        /// <summary>
        /// t⁴.
        /// </summary>
        private static float EaseInQuart(float start, float end, float t)
        {
            return start + (end - start) * t * t * t * t;
        }

        /// <summary>
        /// 1 - (t - 1)⁴.
        /// </summary>
        private static float EaseOutQuart(float start, float end, float t)
        {
            t -= 1f;
            return start - (end - start) * (t * t * t * t - 1f);
        }

        private static float EaseInOutQuart(float start, float end, float t)
        {
            float delta = end - start;
            t *= 2f;
            if (t < 1f)
            {
                return start + delta * 0.5f * t * t * t * t;
            }
            t -= 2f;
            return start - delta * 0.5f * (t * t * t * t - 2f);
        }

        #endregion
    }
}
