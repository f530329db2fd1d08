/*
 * Base for references whose fields are resolved through an exposed property table before use.
 */
using UnityEngine;

namespace ZalveTec.References
{
    public abstract class CBExposedRef
    {
        public abstract void ResolveReferences(IExposedPropertyTable resolver);
    }
}
