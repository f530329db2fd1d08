/*
 * Spawns every prefab in the serialized list as a child of this object during Awake, in list
 * order, and keeps no reference to the copies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class PrefabInstantiater : MonoBehaviour
    {
        #region Attributes

        [SerializeField]
        private List<GameObject> prefabs;

        #endregion

        #region Monobehaviour methods
        private void Awake()
        {
            Transform thisTransform = gameObject.GetComponent<Transform>();
            foreach (GameObject prefabToBeInstantiated in prefabs)
            {
                Instantiate(prefabToBeInstantiated, thisTransform);
            }
        }
        #endregion
    }
}
