/*
 * Serializable exposed reference to a MonoBehaviour and a method name. The method can be run with
 * Unity's Invoke, or started and stopped as a coroutine found through reflection.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

namespace ZalveTec.References
{
    [System.Serializable]
    public class ExposedMethodRef : CBExposedRef
    {
        [SerializeField]
        private ExposedReference<GameObject> gameObject;

        [SerializeField]
        private ExposedReference<MonoBehaviour> linkedBehaviour;

        /// <summary>
        /// Set by ResolveReferences. Both Invoke and StartCoroutine run on this behaviour.
        /// </summary>
        private MonoBehaviour resolvedLinkedBehaviour;

        [SerializeField]
        private string methodName;

        /// <summary>
        /// Holds the last coroutine started, so StopCoroutine can stop it.
        /// </summary>
        private IEnumerator coroutineHandle;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedLinkedBehaviour = linkedBehaviour.Resolve(resolver);
        }

        public void Invoke()
        {
            // Does nothing when the behaviour has not been resolved or no method name is set.
            // Otherwise Unity's Invoke is called with a delay of 0.
            if(resolvedLinkedBehaviour != null && methodName != null)
            {
                resolvedLinkedBehaviour.Invoke(methodName, 0f);
            }
        }

        public IEnumerator StartCoroutine()
        {
            // DeclaredOnly limits the search to methods declared on the behaviour's own runtime
            // type, public or not, and leaves out inherited ones.
            MethodInfo[] methods = resolvedLinkedBehaviour.GetType().GetMethods(
                    BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            for (int i = 0; i < methods.Length; i++)
            {
                if (methods[i].Name == methodName)
                {
                    // The first method found with a matching name is invoked with no arguments and
                    // its result cast to IEnumerator, so it must take no parameters and return an
                    // IEnumerator. The handle is started and also returned to the caller.
                    coroutineHandle = (IEnumerator)methods[i].Invoke(resolvedLinkedBehaviour, null);
                    resolvedLinkedBehaviour.StartCoroutine(coroutineHandle);
                    return coroutineHandle;
                }
            }
            // Null means no declared method had that name.
            return null;
        }

        public void StopCoroutine()
        {
            // Only the most recent handle is tracked, so an earlier coroutine started by this
            // reference cannot be stopped here.
            if (coroutineHandle != null)
            {
                resolvedLinkedBehaviour.StopCoroutine(coroutineHandle);
            }
        }
    }
}
