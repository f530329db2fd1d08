/*
 * Marks a scene point, exposing its world position and drawing it in the editor as a yellow sphere
 * of radius 0.5.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public class LookAtPoint : MonoBehaviour
    {
        private Transform cachedTransform;
        public Vector3 Position
        {
            get
            {
                // Looks the Transform up once and reuses it.
                if(cachedTransform == null)
                {
                    cachedTransform = gameObject.GetComponent<Transform>();
                }

                return cachedTransform.position;
            }
        }


        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 0.5f);
        }
      
    }
}
