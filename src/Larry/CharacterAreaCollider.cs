/*
 * Marks a polygon collider as an area and points to the component that CharacterAreaSystem
 * notifies when a character's position falls inside it.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
	using ZalveTec.Databases;

	[RequireComponent(typeof(PolygonCollider2D))]
    public class CharacterAreaCollider : MonoBehaviour
    {
        [Header("References")]

        [SerializeField]
        private ACharacterAreaComponent actionArea;
        
        public ACharacterAreaComponent GetLinkedActionArea()
        {
            return actionArea;
        }
    }
}
