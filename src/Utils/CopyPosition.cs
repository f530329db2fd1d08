/*
 * In each LateUpdate, moves this object to Source's world position, after Update methods have run
 * that frame.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class CopyPosition : MonoBehaviour
    {
        public GameObject Source;

        void LateUpdate()
        {
            gameObject.transform.position = Source.transform.position;
        }
    }
}
