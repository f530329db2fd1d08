/*
 * Exposes one integer player preference as an expression element and reads it from the
 * PlayerPrefsSystem each time it is evaluated. The first instance to be evaluated resolves the
 * system into a static field that all instances share.
 */
using UnityEngine;

using ZalveTec.Expressions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Nodes;
using ZalveTec.Utils;

namespace ZalveTec.Settings
{
	[CBExpressionMenuEntry ("PlayerPrefs/Int Pref")]
	public class IntPlayerPrefElement : CBIntElement, CBComponent<PlayerPrefsSystem>
	{	
		#region Variables (inspector)

		[SerializeField][CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef pref;

		#endregion Variables (inspector)
		
		#region Constants

		#endregion Constants
		
		#region Variables (runtime)

		/// <summary>
		/// Static and shared by the whole class, so registering through any instance affects all of
		/// them.
		/// </summary>
		private static PlayerPrefsSystem playerPrefsSystem;
		
		#endregion Variables (runtime)

		#region Registration
		
		public void RegisterSystem(PlayerPrefsSystem System)
		{
			playerPrefsSystem = System;
		}
		
		#endregion Registration
		
		public override int GetValue()
		{
			// Lazy lookup, so the element also works when it is evaluated before any other
			// component has registered the system.
			if (playerPrefsSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
			}
			return playerPrefsSystem.GetInt(pref);
		}

		#region Node Methods

		[CBNodeOutput] public CBIntElement Output() { return this; }

		#endregion Node Methods
	}
}
