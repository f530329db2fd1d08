/*
 * Pool of Behaviour instances made from one prefab. The constructor pre-fills the list with count
 * objects from createPooledObject, and Dispose destroys each listed object's GameObject and
 * empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    public partial class ObjectPool<T> : IDisposable
        where T : Behaviour
    {
        private T prefab;
        private GameObject poolGameObject;
        private Transform poolTransform;
        private List<T> objects;
        
        public ObjectPool(T prefab, Transform parentTransform, int count = 0)
        {
            this.prefab = prefab;
            this.poolTransform = parentTransform;
            this.objects = new List<T>();

            // With the default count of 0, no objects are created up front.
            for (int i = 0; i < count; i++)
            {
                objects.Add(createPooledObject());
            }
        }

        public void Dispose()
        {
            // Destroys only the pooled objects; the parent transform passed in by the caller is left intact.
            foreach (T obj in objects)
            {
                UnityEngine.Object.Destroy(obj.gameObject);
            }
            objects.Clear();
        }
    }
}
