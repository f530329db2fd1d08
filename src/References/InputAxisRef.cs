/*
 * Serializable holder for an input axis name, readable through a property.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class InputAxisRef : CBRef
    {
        [SerializeField]
        private string axisName;

        public string AxisName
        {
            get
            {
                return axisName;
            }
        }
    }
}
