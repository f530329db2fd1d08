/*
 * Expression node that outputs whether PiSystem's visibility is Show. Between Initialize and
 * DeInitialize it listens to the visibility-changed event and marks its expression dirty on each
 * change, so the expression is evaluated again.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Pi Visible")]
	public class PiVisibleElement : CBBoolElement, CBComponent<PiSystem>
	{
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			PiVisibleElement.piSystem = piSystem;
		}

		public override void Initialize()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			// Each Initialize adds one handler and each DeInitialize removes one, so the two calls
			// should be paired.
			piSystem.PiVisibilityStateChangedEvent += onPiVisibleStateChangedEvent;
		}

		public override void DeInitialize()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			piSystem.PiVisibilityStateChangedEvent -= onPiVisibleStateChangedEvent;
		}

		public override bool GetValue()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			// Show maps to true, and Hide, the starting state, maps to false.
			return (piSystem.GetPiVisibilityState() == VisibilityStateEnum.Show);
		}

		[ZalveTec.Nodes.CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}

		private void onPiVisibleStateChangedEvent(VisibilityStateEnum state)
		{
			// The state argument is unused, because GetValue reads PiSystem directly when the
			// expression is evaluated again.
			expr.SetExpressionDirty();
		}
	}
}
