/*
 * Colors the attached SpriteRenderer once at Start from the colors database entry chosen in Tint.
 * Awake resolves the StyleDefSystem and caches the renderer so both are ready before Start;
 * changing Tint afterwards has no effect.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Nodes;
using ZalveTec.Utils;

namespace ZalveTec.StyleDef
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class SpriteTinter : MonoBehaviour, CBComponent<StyleDefSystem>
	{
		[CBDatabaseRefType(typeof(ColorsDatabase))]
		public CBDatabaseRef Tint;
		
		#region Variables (runtime)

		private SpriteRenderer spriteRef;

		private StyleDefSystem styleDefSystem;

		#endregion Variables (runtime)

		#region Registration
		
		public void RegisterSystem(StyleDefSystem System)
		{
			// Keeps only the first system registered on this instance and ignores later calls.
			if (styleDefSystem == null)
			{
				styleDefSystem = System;
			}
		}
		
		#endregion Registration

		#region Functionality

		private void Awake()
		{
			RegisterSystem(SystemManager.GetSystem<StyleDefSystem>());
			spriteRef = this.GetComponent<SpriteRenderer>();
		}

		private void Start()
		{
			spriteRef.color = styleDefSystem.GetColor(Tint);
		}

		#endregion Functionality
	}
}
