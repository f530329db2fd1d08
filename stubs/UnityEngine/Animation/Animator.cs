// Stand-in for the engine's Animator (real: the controller's parameters, triggers kept until reset, and the state each layer plays, its time advanced by Update; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private class LayerState
        {
            public RuntimeAnimatorController.Layer layer;
            public RuntimeAnimatorController.State current;
            public float time;
            public RuntimeAnimatorController.State next;
            public float nextTime;
            public float transitionDuration;
            public float transitionTime;
            public int changedFrame = -1;
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;

        private float speedValue = 1f;
        private LayerState[] layerStates;
        private readonly Dictionary<int, AnimatorControllerParameter> parameterDefs = new Dictionary<int, AnimatorControllerParameter>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>A stable hash of the string (32-bit FNV-1a); state and parameter hashes are made with it.</summary>
        public static int StringToHash(string name)
        {
            // This hash is not the one Unity's Animator.StringToHash gives, which is CRC-32 based.
            // A hash copied as a number from the real engine or its assets will not find the same
            // state or parameter here, but hashes made through this method at run time match each
            // other.
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                layerStates = null;
                if (isActiveAndEnabled)
                {
                    initialize();
                }
            }
        }

        /// <summary>Whether the animator is active and plays a controller.</summary>
        public bool isInitialized { get { return layerStates != null && isActiveAndEnabled; } }

        public float speed { get { return speedValue; } set { speedValue = value; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Controller == null || !isInitialized ? new AnimatorControllerParameter[0] : m_Controller.parameters.ToArray(); }
        }

        #region life cycle
        private void OnEnable()
        {
            initialize();
        }

        private void OnDisable()
        {
            layerStates = null;
        }

        private void initialize()
        {
            layerStates = null;
            parameterDefs.Clear();
            floats.Clear();
            ints.Clear();
            bools.Clear();
            if (m_Controller == null)
            {
                return;
            }
            foreach (AnimatorControllerParameter p in m_Controller.parameters)
            {
                parameterDefs[p.nameHash] = p;
                floats[p.nameHash] = p.defaultFloat;
                ints[p.nameHash] = p.defaultInt;
                bools[p.nameHash] = p.defaultBool;
            }
            List<RuntimeAnimatorController.Layer> layers = m_Controller.layers;
            layerStates = new LayerState[layers.Count];
            for (int i = 0; i < layers.Count; i++)
            {
                RuntimeAnimatorController.Layer l = layers[i];
                RuntimeAnimatorController.State first = l.states.Find(s => s.name == l.defaultState) ?? (l.states.Count > 0 ? l.states[0] : null);
                layerStates[i] = new LayerState { layer = l, current = first };
            }
        }

        /// <summary>
        /// Only time advances here, and a transition begun by CrossFade completes once its duration
        /// has passed. The controller's own transitions are never evaluated, so parameters and
        /// triggers never move a layer to another state, and a trigger stays set until
        /// ResetTrigger. No pose is applied to the object either. In Unity, the state machine takes
        /// the transitions whose conditions hold, consumes the triggers they use and animates the
        /// bound transforms.
        /// </summary>
        private void Update()
        {
            if (!isInitialized)
            {
                return;
            }
            float dt = Time.deltaTime * speedValue;
            foreach (LayerState ls in layerStates)
            {
                if (ls.changedFrame == Time.frameCount)
                {
                    continue;
                }
                ls.time += dt;
                if (ls.next != null)
                {
                    ls.nextTime += dt;
                    ls.transitionTime += dt;
                    if (ls.transitionTime >= ls.transitionDuration)
                    {
                        ls.current = ls.next;
                        ls.time = ls.nextTime;
                        ls.next = null;
                    }
                }
            }
        }

        private bool ready()
        {
            if (!isInitialized)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController");
                return false;
            }
            return true;
        }
        #endregion

        #region layers and states
        public int GetLayerIndex(string layerName)
        {
            if (layerStates == null)
            {
                return -1;
            }
            for (int i = 0; i < layerStates.Length; i++)
            {
                if (layerStates[i].layer.name == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        private LayerState layerAt(int layerIndex)
        {
            if (!isInitialized)
            {
                return null;
            }
            if (layerIndex < 0 || layerIndex >= layerStates.Length)
            {
                Debug.LogError("Invalid Layer Index '" + layerIndex + "'");
                return null;
            }
            return layerStates[layerIndex];
        }

        private static bool matches(LayerState ls, RuntimeAnimatorController.State s, int hash)
        {
            return StringToHash(s.name) == hash || StringToHash(ls.layer.name + "." + s.name) == hash;
        }

        /// <summary>Finds the state with the hash in the layer, or in the first layer that has it when the layer is -1.</summary>
        private bool findState(int hash, int layer, out LayerState found, out RuntimeAnimatorController.State state)
        {
            found = null;
            state = null;
            if (!ready())
            {
                return false;
            }
            for (int i = 0; i < layerStates.Length; i++)
            {
                if (layer >= 0 && i != layer)
                {
                    continue;
                }
                state = layerStates[i].layer.states.Find(s => matches(layerStates[i], s, hash));
                if (state != null)
                {
                    found = layerStates[i];
                    return true;
                }
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
            return false;
        }

        private static AnimatorStateInfo info(LayerState ls, RuntimeAnimatorController.State s, float time, float speed)
        {
            if (s == null)
            {
                return new AnimatorStateInfo();
            }
            float length = s.length > 0f ? s.length : 1f;
            return new AnimatorStateInfo(StringToHash(ls.layer.name + "." + s.name), StringToHash(s.name), length, time / length, speed, s.loop);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState ls = layerAt(layerIndex);
            return ls == null ? new AnimatorStateInfo() : info(ls, ls.current, ls.time, speedValue);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            LayerState ls = layerAt(layerIndex);
            return ls == null ? new AnimatorStateInfo() : info(ls, ls.next, ls.nextTime, speedValue);
        }

        public bool IsInTransition(int layerIndex)
        {
            LayerState ls = layerAt(layerIndex);
            return ls != null && ls.next != null;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Enters the state at once, at the normalized time (the start when not given).</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LayerState ls;
            RuntimeAnimatorController.State state;
            if (!findState(stateNameHash, layer, out ls, out state))
            {
                return;
            }
            ls.current = state;
            ls.time = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * (state.length > 0f ? state.length : 1f);
            ls.next = null;
            ls.changedFrame = Time.frameCount;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset);
        }

        /// <summary>Starts a transition to the state lasting the given part of the current state's length; the state becomes current when it ends.</summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            LayerState ls;
            RuntimeAnimatorController.State state;
            if (!findState(stateHashName, layer, out ls, out state))
            {
                return;
            }
            float offset = float.IsInfinity(normalizedTimeOffset) || float.IsNaN(normalizedTimeOffset) ? 0f : normalizedTimeOffset * (state.length > 0f ? state.length : 1f);
            float duration = ls.current == null ? 0f : normalizedTransitionDuration * (ls.current.length > 0f ? ls.current.length : 1f);
            ls.changedFrame = Time.frameCount;
            if (duration <= 0f)
            {
                ls.current = state;
                ls.time = offset;
                ls.next = null;
                return;
            }
            ls.next = state;
            ls.nextTime = offset;
            ls.transitionDuration = duration;
            ls.transitionTime = 0f;
        }
        #endregion

        #region parameters
        private bool parameter(int hash, string label, AnimatorControllerParameterType type, bool triggerToo)
        {
            if (!ready())
            {
                return false;
            }
            AnimatorControllerParameter p;
            if (!parameterDefs.TryGetValue(hash, out p))
            {
                Debug.LogWarning("Parameter '" + label + "' does not exist.");
                return false;
            }
            if (p.type != type && !(triggerToo && p.type == AnimatorControllerParameterType.Trigger))
            {
                Debug.LogWarning("Parameter '" + label + "' is not of type " + type + ".");
                return false;
            }
            return true;
        }

        public void SetFloat(string name, float value) { setFloat(StringToHash(name), name, value); }
        public void SetFloat(int id, float value) { setFloat(id, id.ToString(), value); }
        public float GetFloat(string name) { return getFloat(StringToHash(name), name); }
        public float GetFloat(int id) { return getFloat(id, id.ToString()); }
        public void SetInteger(string name, int value) { setInt(StringToHash(name), name, value); }
        public void SetInteger(int id, int value) { setInt(id, id.ToString(), value); }
        public int GetInteger(string name) { return getInt(StringToHash(name), name); }
        public int GetInteger(int id) { return getInt(id, id.ToString()); }
        public void SetBool(string name, bool value) { setBool(StringToHash(name), name, value, AnimatorControllerParameterType.Bool); }
        public void SetBool(int id, bool value) { setBool(id, id.ToString(), value, AnimatorControllerParameterType.Bool); }
        public bool GetBool(string name) { return getBool(StringToHash(name), name); }
        public bool GetBool(int id) { return getBool(id, id.ToString()); }
        public void SetTrigger(string name) { setBool(StringToHash(name), name, true, AnimatorControllerParameterType.Trigger); }
        public void SetTrigger(int id) { setBool(id, id.ToString(), true, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(string name) { setBool(StringToHash(name), name, false, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(int id) { setBool(id, id.ToString(), false, AnimatorControllerParameterType.Trigger); }

        private void setFloat(int hash, string label, float value)
        {
            if (parameter(hash, label, AnimatorControllerParameterType.Float, false))
            {
                floats[hash] = value;
            }
        }

        private float getFloat(int hash, string label)
        {
            return parameter(hash, label, AnimatorControllerParameterType.Float, false) ? floats[hash] : 0f;
        }

        private void setInt(int hash, string label, int value)
        {
            if (parameter(hash, label, AnimatorControllerParameterType.Int, false))
            {
                ints[hash] = value;
            }
        }

        private int getInt(int hash, string label)
        {
            return parameter(hash, label, AnimatorControllerParameterType.Int, false) ? ints[hash] : 0;
        }

        private void setBool(int hash, string label, bool value, AnimatorControllerParameterType type)
        {
            if (parameter(hash, label, type, true))
            {
                bools[hash] = value;
            }
        }

        private bool getBool(int hash, string label)
        {
            return parameter(hash, label, AnimatorControllerParameterType.Bool, true) && bools[hash];
        }
        #endregion
    }
}
