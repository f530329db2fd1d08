/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public class DebugMenu : MonoBehaviour
    {
    }
}
