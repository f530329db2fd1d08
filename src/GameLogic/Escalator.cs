/*
 * Declares a component with no fields or behaviour.
 */
using UnityEngine;

namespace ZalveTec.GameLogic
{
    public class Escalator : MonoBehaviour
    {
        
    }
}
