/*
 * An empty PropertyAttribute that tags serialized fields for the Unity inspector.
 */
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class CharacterAnimatorAttribute : PropertyAttribute { }
}
