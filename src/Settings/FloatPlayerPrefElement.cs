/*
 * Exposes one float player preference as an expression element and reads it from the
 * PlayerPrefsSystem on every GetValue call. The system reference is static and resolved lazily, so
 * the first instance that is evaluated looks it up for all of them.
 */
using UnityEngine;

using ZalveTec.Expressions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Nodes;
using ZalveTec.Utils;

namespace ZalveTec.Settings
{
	[CBExpressionMenuEntry ("PlayerPrefs/Float Pref")]
	public class FloatPlayerPrefElement : CBFloatElement, CBComponent<PlayerPrefsSystem>
	{	
		#region Variables (inspector)

		[SerializeField][CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef pref;

		#endregion Variables (inspector)
		
		#region Constants

		#endregion Constants
		
		#region Variables (runtime)

		/// <summary>
		/// Shared by every instance; a later RegisterSystem call overwrites it for the whole class.
		/// </summary>
		private static PlayerPrefsSystem playerPrefsSystem;
		
		#endregion Variables (runtime)

		#region Registration
		
		public void RegisterSystem(PlayerPrefsSystem playerPrefsSystem)
		{
			FloatPlayerPrefElement.playerPrefsSystem = playerPrefsSystem;
		}
		
		#endregion Registration

		#region Node Methods

		[CBNodeOutput] public CBFloatElement Output() { return this; }

		#endregion Node Methods
		
		#region Functionality
		
		public override float GetValue()
		{
			// Looks up the system on first evaluation, because no lifecycle callback resolves it
			// beforehand.
			if (playerPrefsSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
			}
			return playerPrefsSystem.GetFloat(pref);
		}
		
		#endregion Functionality
	}
}
