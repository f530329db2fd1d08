/*
 * Expression element that is true when the screen chosen in its Screen field has been visited. It
 * asks a ScreenSystem fetched from SystemManager on first use.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	/// <summary>
	/// Checks whether the given screen was visited.
	/// </summary>
	[CBExpressionMenuEntry("Larry/Screen was visited")]
	public class ScreenWasVisitedElement : CBBoolElement, CBComponent<ScreenSystem>
	{
        [SerializeField] [CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef Screen;

        /// <summary>
        /// Static and therefore shared by every instance, so RegisterSystem replaces it for all of
        /// them.
        /// </summary>
        private static ScreenSystem screenSystem;
		
		public void RegisterSystem(ScreenSystem screenSystem)
		{
			ScreenWasVisitedElement.screenSystem = screenSystem;
		}

		public override bool GetValue()
		{
			// Get screen system
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

            return screenSystem.GetScreenVisited(Screen);
		}
		
		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
