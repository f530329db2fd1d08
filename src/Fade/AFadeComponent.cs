/*
 * Abstract fade target whose colour and progress FadeSystem reads and writes.
 */
using UnityEngine;


namespace ZalveTec.Fade {
    public abstract class AFadeComponent : MonoBehaviour {


        internal abstract Color FadeColor { get; set; }

        internal abstract float FadeProgress { get; set; }

    }
}
