/*
 * At Start, makes this object a child of Target. It keeps its world pose when keepWorldPosition is
 * set, and a null Target leaves it where it is.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class ParentTo : MonoBehaviour
    {
        public GameObject Target;
        public bool keepWorldPosition = true;
    
        void Start()
        {
            if( Target != null )
            {
                transform.SetParent( Target.transform, keepWorldPosition );
            }
        }
    }
}
