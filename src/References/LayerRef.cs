/*
 * Serializable reference to a layer by name, giving its index or its bit mask.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class LayerRef : CBRef
    {
        [SerializeField]
        private string layerName;

        public string LayerName
        {
            get
            {
                return layerName;
            }
        }

        public int LayerValue
        {
            get
            {
                // Converts the name to a layer index on each read.
                return LayerMask.NameToLayer(layerName);
            }
        }

        public int LayerMaskValue
        {
            get
            {
                // Gives the single-bit mask for the named layer, so layer 8 yields 256.
                return LayerMask.GetMask(layerName);
            }
        }
    }
}
