/*
 * Provides lazily found singletons in two forms. The ScriptableObject form picks the first loaded
 * asset of its type. The MonoBehaviour form finds a scene instance or creates a persistent one,
 * and stops handing out instances once the application quits. Both cache the object in a static
 * field per closed generic type.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded bool test treats a destroyed object as missing, so the search
                // runs again after the cached asset is destroyed; the result can still be null.
                if (!instance)
                {
                    instance = System.Linq.Enumerable.FirstOrDefault(Resources.FindObjectsOfTypeAll<T>());
                }

                if (!instance)
                {
                    Debug.Log("Instance not found!");
                }

                return instance;
            }
        }
    }

    public class GenericSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static object _lock = new object();
        private static T instance;

        private static bool applicationIsQuitting = false;

        public static T Instance
        {
            get
            {
                // Once the application has started quitting, this returns null permanently, so late
                // callers during shutdown don't spawn a fresh object.
                if (applicationIsQuitting)
                {
                    Debug.LogWarning("[Singleton] GenericSingleton<T>.instance '" + typeof(T) + "' already destroyed on application quit." +
                        " Won't create again - returning null.");

                    return null;
                }

                // The lock serializes the find-or-create step, so concurrent callers don't each
                // create an object.
                lock (_lock)
                {
                    if (instance == null)
                    {
                        var instances = FindObjectsOfType<T>();

                        int instancesCt = instances.Length;

                        if (instancesCt >= 1)
                        {
                            // Extra instances are reported but left in place, and the instance
                            // kept here is not marked DontDestroyOnLoad.
                            instance = instances[0];

                            if (instances.Length > 1)
                            {
                                Debug.LogError("[Singleton] Something went really wrong " +
                                    " - there should never be more than 1 singleton!" +
                                    " Reopening the scene might fix it.");
                            }
                        }

                        if (instance == null)
                        {
                            // When none exists, a new GameObject named after the type, such as
                            // "Game.AudioManager (singleton)", is created and kept across scene
                            // loads.
                            var singleton = new GameObject();
                            instance = singleton.AddComponent<T>();
                            singleton.name = typeof(T).ToString() + " (singleton)";

                            DontDestroyOnLoad(singleton);
                        }
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Quitting the application sets the flag, after which Instance always returns null;
        /// destroying the current instance otherwise lets Instance find or create a new one.
        /// </summary>
        private void OnDestroy()
        {
            // Only the cached instance clears the field, so destroying a duplicate does not drop
            // the real singleton.
            if (instance == this)
            {
                instance = null;
            }
        }

        private void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }
    }
}
