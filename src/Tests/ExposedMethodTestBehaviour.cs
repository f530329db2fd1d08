/*
 * Holds two public methods tagged with ExposeMethod. Each one logs a fixed message to the Unity
 * console.
 */
using ZalveTec.References;

using UnityEngine;
using UnityEngine.Events;

namespace ZalveTec.Tests {
    public class ExposedMethodTestBehaviour : MonoBehaviour {

        [ExposeMethod]
        public void HelloWorld() {
            Debug.Log("Hello, World!");
        }

        [ExposeMethod]
        public void GoodbyeWorld() {
            Debug.Log("Goodbye, World!");
        }

    }
}
