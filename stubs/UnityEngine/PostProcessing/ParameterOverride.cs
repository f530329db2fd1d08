// Stand-in for the post-processing package's parameter overrides (real: a value and whether the profile
// overrides it, read back by the game and by the effect's renderer).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public abstract class ParameterOverride
    {
        public bool overrideState;

        internal abstract object GetBoxedValue();

        public T GetValue<T>()
        {
            return (T)GetBoxedValue();
        }
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        public ParameterOverride() : this(default(T), false)
        {
        }

        public ParameterOverride(T value) : this(value, false)
        {
        }

        public ParameterOverride(T value, bool overrideState)
        {
            this.value = value;
            this.overrideState = overrideState;
        }

        internal override object GetBoxedValue()
        {
            return value;
        }

        /// <summary>Sets the value and marks it as overridden.</summary>
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }

        public static implicit operator T(ParameterOverride<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { }
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }
}
