/*
 * Expression element that is true when the screen chosen in its field is the current screen. It
 * asks the shared ScreenSystem, which it fetches from SystemManager on first use.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	/// <summary>
	/// Checks whether the given screen is the current
	/// screen.
	/// </summary>
	[CBExpressionMenuEntry("Larry/Screen is current screen")]
	public class ScreenIsCurrentScreenElement : CBBoolElement, CBComponent<ScreenSystem>
	{
        [SerializeField] [CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screen;

		/// <summary>
		/// Static, so one registered system serves every instance of this element.
		/// </summary>
		private static ScreenSystem screenSystem;
		
		public void RegisterSystem(ScreenSystem screenSystem)
		{
			ScreenIsCurrentScreenElement.screenSystem = screenSystem;
		}

		public override bool GetValue()
		{
			// Get screen system
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

            return screenSystem.IsCurrentScreen(screen);
		}
		
		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
