/*
 * Collects every component of type T found under a PickingConfig, using the same three modes as
 * Pick: ray and sphere casts along a ray from Pick.BuildRay, or a 2D point overlap at the mouse's
 * world position. Each path gathers the hits into a list and keeps only those whose object carries
 * a T.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Tool used to get all objects of a certain type pick by a given picking mode.
    /// </summary>
    public static class PickAll
    {
        public static List<T> ByMode<T>(PickingConfig pick) where T : Component
        {
            Ray ray;
            switch (pick.Mode)
            {
                case PickingModeEnum.Ray:
                    if (Pick.BuildRay(pick, out ray))
                        return ByRay<T>(pick.PickingLayer, ray, pick.PickingLength);
                    break;
                case PickingModeEnum.Sphere:
                    if (Pick.BuildRay(pick, out ray))
                        return BySphere<T>(pick.PickingLayer, ray, pick.SpherecastRadius, pick.PickingLength);
                    break;
                case PickingModeEnum.Overlap:
                    Vector3 mousePos = UnityEngine.Input.mousePosition;
                    Vector3 worldPos = pick.PickingCamera.ScreenToWorldPoint(mousePos);
                    return ByOverlap<T>(pick.PickingLayer, worldPos);
            }
            
            // This line is reached for an unknown mode or when BuildRay fails; the gathering
            // methods also return null when nothing was hit, so callers must check for null.
            return null;
        }

        private static PickInfo emptyPick = new PickInfo();

        /// <summary>
        /// Get all components of type 'T' pick by 'pick'.
        /// </summary>
        /// <typeparam name="T">Component</typeparam>
        /// <param name="pick">Picking data provided by 'BuildPicking'.</param>
        /// <returns>List of type 'Component'</returns>
        [System.Obsolete("Use ByMode<T>(PickingConfig pick)")]
        public static List<T> ByMode<T>(PickingConfig pick, out PickInfo info) where T : Component
        {
            // info is always the empty default; this overload only forwards to ByMode<T>(pick).
            info = emptyPick;
            return ByMode<T>(pick);
        }

        public static List<T> BySphere<T>(LayerMask Layer, Ray r, float radius, float length) where T : Component
        {
            // SphereCastAll sweeps a sphere of the given radius along the ray up to length and
            // returns every hit, not just the nearest.
            RaycastHit[] hits = Physics.SphereCastAll(r, radius, length, Layer.value);
            return GatherHits<T>(hits);
        }

        public static List<T> ByRay<T>(LayerMask Layer, Ray r, float length) where T : Component
        {
            RaycastHit[] hits = Physics.RaycastAll(r, length, Layer.value);
            return GatherHits<T>(hits);
        }

        public static List<T> ByOverlap<T>(LayerMask Layer, Vector2 position) where T : Component
        {
            Collider2D[] colliders = Physics2D.OverlapPointAll(position, Layer.value);
            int count = colliders.Length;
            // No colliders gives null, while colliders without a T give an empty list; for
            // example, two colliders of which one has a T give a list of one.
            if (count > 0)
            {
                List<T> components = new List<T>();
                for (int i = 0; i < count; i++)
                {
                    T component = colliders[i].gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }

                return components;
            }
            return null;
        }

        /// <summary>
        /// Works like ByOverlap but reads the collider from each RaycastHit; the list keeps the
        /// order of the hits array, which RaycastAll does not sort by distance.
        /// </summary>
        public static List<T> GatherHits<T>(RaycastHit[] hits)
        {
            int count = hits.Length;
            if (count > 0)
            {
                List<T> components = new List<T>();
                for (int i = 0; i < count; i++)
                {
                    T component = hits[i].collider.gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }

                return components;
            }

            return null;
        }
    }
}
