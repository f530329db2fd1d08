/*
 * Serializable exposed-reference table that keeps parallel lists of property names and objects.
 * The same index in each list forms one pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class BasicExposedPropertiesTable : IExposedPropertyTable
    {
        [SerializeField]
        private List<PropertyName> exposedPropertyNamesList;
        [SerializeField]
        private List<UnityEngine.Object> exposedObjectRefsList;

        public void ClearReferenceValue(PropertyName id)
        {
            // Removes the pair at the same index from both lists so they stay aligned. For
            // example, names [a, b] with objects [x, y] become [a] and [x] when b is cleared.
            // Unknown names are ignored.
            if (exposedPropertyNamesList.Contains(id))
            {
                int index = exposedPropertyNamesList.IndexOf(id);
                exposedPropertyNamesList.RemoveAt(index);
                exposedObjectRefsList.RemoveAt(index);
            }
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            // An unknown id yields null with idValid false. A known id sets idValid true even if
            // the stored object is null.
            idValid = false;
            if (exposedPropertyNamesList.Contains(id))
            {
                idValid = true;
                int index = exposedPropertyNamesList.IndexOf(id);
                return exposedObjectRefsList[index];
            }
            else
            {
                return null;
            }
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            // Null or empty names are never stored.
            if (PropertyName.IsNullOrEmpty(id))
            {
                return;
            }

            // An existing name has its object replaced in place. A new name is appended to both
            // lists together, which keeps their lengths equal.
            if (exposedPropertyNamesList.Contains(id))
            {
                int index = exposedPropertyNamesList.IndexOf(id);
                exposedPropertyNamesList[index] = id;
                exposedObjectRefsList[index] = value;
            }
            else
            {
                exposedPropertyNamesList.Add(id);
                exposedObjectRefsList.Add(value);
            }
        }
    }
}
