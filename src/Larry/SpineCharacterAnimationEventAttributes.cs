using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Spine character animation event attributes.
    /// </summary>
	public class SpineCharacterAnimationEventAttributes : PropertyAttribute
	{
		
	}	
}
