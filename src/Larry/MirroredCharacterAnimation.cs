using System;
using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Mirrored character animation.
    /// </summary>
	[Serializable]
	public class MirroredCharacterAnimation : CharacterAnimation
	{
        /// <summary>
        /// The mirror animation.
        /// </summary>
        [HideInInspector]
        public CharacterAnimationReference MirrorAnimation;
        /// <summary>
        /// Mirror on the X axis.
        /// </summary>
        public bool MirrorX;
        /// <summary>
        /// Mirror on the Y axis.
        /// </summary>
        public bool MirrorY;
	}
}
