// Stand-in for the engine's LayerMask (own implementation).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        /// <summary>
        /// Layer names come only from this static table, seeded with five built-in names and
        /// extended through RegisterLayer, whereas Unity reads them from the project's Tags and
        /// Layers settings.
        /// </summary>
        private static readonly string[] layerNames = createLayerNames();

        private static string[] createLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // Names a user layer (8..31 in the engine's project settings).
        internal static void RegisterLayer(int layer, string layerName)
        {
            if (layer < 0 || layer > 31)
            {
                throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
            }
            lock (layerNames)
            {
                layerNames[layer] = string.IsNullOrEmpty(layerName) ? null : layerName;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31)
            {
                return string.Empty;
            }
            return layerNames[layer] ?? string.Empty;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < layerNames.Length; i++)
            {
                if (layerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
