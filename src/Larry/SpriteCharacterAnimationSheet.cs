/*
 * Asset holding the ordered frame sprites and the loop flag, both exposed through getters only.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Sprite character animation sheet.
    /// </summary>
	public class SpriteCharacterAnimationSheet : ScriptableObject
	{
		[SerializeField]
		private Sprite[] frameSprites;
		[SerializeField]
		private bool loop;
		
		public Sprite[] Sprites
		{
			get { return frameSprites; }
		}
		
		public bool Loop
		{
			get { return loop; }
		}
	}
}
