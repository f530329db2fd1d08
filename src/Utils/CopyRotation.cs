/*
 * Declares a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class CopyRotation : MonoBehaviour
    {
    }
}
