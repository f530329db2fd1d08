// Stand-in for the engine's RuntimeAnimatorController (real: an asset listing the layers, their states with lengths, and the parameters an Animator plays).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        /// <summary>One state of a layer: its name, its length in seconds and whether it loops.</summary>
        [Serializable]
        public class State
        {
            public string name = "";
            public float length = 1f;
            public bool loop;
        }

        /// <summary>One layer: its name, its states and the state it enters first (the first state when empty).</summary>
        [Serializable]
        public class Layer
        {
            public string name = "Base Layer";
            public string defaultState = "";
            public List<State> states = new List<State>();
        }

        [SerializeField] private List<Layer> m_Layers = new List<Layer>();
        [SerializeField] private List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        protected RuntimeAnimatorController()
        {
        }

        internal List<Layer> layers { get { return m_Layers ?? (m_Layers = new List<Layer>()); } }
        internal List<AnimatorControllerParameter> parameters { get { return m_Parameters ?? (m_Parameters = new List<AnimatorControllerParameter>()); } }
    }
}
