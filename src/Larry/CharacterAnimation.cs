using System;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Character animation base class.
    /// </summary>
	[Serializable]
	public abstract class CharacterAnimation
	{
        /// <summary>
        /// The name.
        /// </summary>
        public string Name;
        /// <summary>
        /// The identifier.
        /// </summary>
        [UniqueIdentifier]
        public string Identifier;
	}
}
