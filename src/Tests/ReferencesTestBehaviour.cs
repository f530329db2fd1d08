/*
 * Declares one private serialized field for each of seven reference types. None of these fields is
 * read or written in this class, so they only take values assigned through serialization.
 */
using ZalveTec.References;

using UnityEngine;
using UnityEngine.Events;

namespace ZalveTec.Tests {
    public class ReferencesTestBehaviour : MonoBehaviour {

        [SerializeField]
        private LayerRef layerRef;
        [SerializeField]
        private TagRef tagRef;
        [SerializeField]
        private SceneRef sceneRef;
        [SerializeField]
        private ExposedComponentRef componentRef;
        [SerializeField]
        private ExposedMethodRef exposedMethodRef;
        [SerializeField]
        private AnimatorStateRef animationRef;
        [SerializeField]
        private InputAxisRef axisRef;
    }
}
