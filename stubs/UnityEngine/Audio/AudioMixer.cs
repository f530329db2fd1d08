// Stand-in for the engine's AudioMixer (real: an asset with exposed parameters whose values SetFloat/ClearFloat keep and GetFloat reads, over the values of the snapshot last transitioned to; no sound is mixed).
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>An exposed parameter and its value when nothing sets it.</summary>
        [Serializable]
        public class ExposedParameter
        {
            public string name = "";
            public float value;
        }

        [SerializeField] private List<ExposedParameter> m_ExposedParameters = new List<ExposedParameter>();

        private readonly Dictionary<string, float> setValues = new Dictionary<string, float>();
        internal AudioMixerSnapshot currentSnapshot;

        protected AudioMixer()
        {
        }

        private ExposedParameter exposed(string name)
        {
            return (m_ExposedParameters ?? (m_ExposedParameters = new List<ExposedParameter>())).Find(p => p.name == name);
        }

        /// <summary>Sets an exposed parameter; false when the mixer exposes no parameter of that name.</summary>
        public bool SetFloat(string name, float value)
        {
            if (exposed(name) == null)
            {
                return false;
            }
            setValues[name] = value;
            return true;
        }

        /// <summary>The value set, else the current snapshot's, else the default; false when not exposed.</summary>
        public bool GetFloat(string name, out float value)
        {
            ExposedParameter p = exposed(name);
            if (p == null)
            {
                value = 0f;
                return false;
            }
            if (!setValues.TryGetValue(name, out value) && !(currentSnapshot != null && currentSnapshot.TryGetValue(name, out value)))
            {
                value = p.value;
            }
            return true;
        }

        /// <summary>Hands the parameter back to the snapshots; false when not exposed.</summary>
        public bool ClearFloat(string name)
        {
            if (exposed(name) == null)
            {
                return false;
            }
            setValues.Remove(name);
            return true;
        }
    }
}
