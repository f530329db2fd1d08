using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
	/// <summary>
	/// Checks whether Larry walks to a new screen right now.
	/// </summary>
	[CBExpressionMenuEntry("Larry/Screen is changing")]
	public class ScreenIsChangingElement : CBBoolElement, CBComponent<ScreenSystem>
	{
		/// <summary>
		/// Shared by all instances, so the first lookup serves every node of this type.
		/// </summary>
		private static ScreenSystem screenSystem;
		
		public void RegisterSystem(ScreenSystem screenSystem)
		{
			ScreenIsChangingElement.screenSystem = screenSystem;
		}

		public override bool GetValue()
		{
			// Get screen system
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}
			return screenSystem.IsScreenChanging();
		}
		
		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
