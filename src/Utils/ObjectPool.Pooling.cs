using UnityEngine;

namespace ZalveTec.Utils
{
    public partial class ObjectPool<T>
    {
        /// <summary>
        /// Hands out an inactive pooled object, creating one when none is free; the caller activates
        /// it, and deactivates it to hand it back.
        /// </summary>
        public T GetPooledObject()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] != null && !objects[i].gameObject.activeSelf)
                {
                    return objects[i];
                }
            }

            T pooledObject = createPooledObject();
            objects.Add(pooledObject);
            return pooledObject;
        }

        private T createPooledObject()
        {
            T pooledObject = Object.Instantiate(prefab, poolTransform);
            pooledObject.gameObject.SetActive(false);
            return pooledObject;
        }
    }
}
