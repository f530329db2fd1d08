/*
 * Empty base shared by the serializable reference types.
 */
using UnityEngine;

namespace ZalveTec.References
{
    public abstract class CBRef
    {
    }
}
