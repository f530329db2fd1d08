/*
 * An empty PropertyAttribute that tags serialized fields for the Unity inspector.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public class CharacterStanceCollectionAttribute : PropertyAttribute { }
}
