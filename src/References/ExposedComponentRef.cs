/*
 * Serializable exposed reference to a component that can be switched on or off by setting its
 * enabled property through reflection.
 */
using UnityEngine;
using System.Reflection;

namespace ZalveTec.References
{
    [System.Serializable]
    public class ExposedComponentRef : CBExposedRef
    {
        [SerializeField]
        private ExposedReference<GameObject> gameObject;

        [SerializeField]
        private ExposedReference<Component> component;

        /// <summary>
        /// Filled by ResolveReferences and read by SetActiveState.
        /// </summary>
        private Component resolvedComponent;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedComponent = component.Resolve(resolver);
        }

        public void SetActiveState(bool activeState)
        {
            // Looks up a public instance property named enabled on the component's runtime type,
            // so this works for any type that has one. A missing or read-only property leaves the
            // component unchanged. ResolveReferences must have run first.
            PropertyInfo property = resolvedComponent.GetType().GetProperty("enabled", BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                if (property.CanWrite)
                {
                    property.SetValue(resolvedComponent, activeState, null);
                }
            }
        }
    }
}
