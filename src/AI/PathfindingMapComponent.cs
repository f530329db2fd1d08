/*
 * Scene component carrying an integer id, shown read-only in the inspector but settable from code.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public class PathfindingMapComponent : MonoBehaviour
    {
        [SerializeField]
        [ReadOnly]
        private int id;

        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }
    }
}
