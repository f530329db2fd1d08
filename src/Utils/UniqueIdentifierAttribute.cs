/*
 * Empty PropertyAttribute that only marks a field and carries no data.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
    }
}
