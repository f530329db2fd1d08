// Stand-in for the post-processing package's profile (real: a list of effect settings, looked up by type).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>Creates settings of the type, switched on, and adds them to the profile.</summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            T effect = CreateInstance<T>();
            effect.name = typeof(T).Name;
            effect.enabled.Override(true);
            settings.Add(effect);
            return effect;
        }

        /// <summary>The first settings of the type (or a subtype) that the profile holds.</summary>
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings effect in settings)
            {
                T found = effect as T;
                if (found != null)
                {
                    outSetting = found;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }
}
