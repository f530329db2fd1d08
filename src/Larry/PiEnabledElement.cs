/*
 * Expression node that outputs whether PiSystem is enabled. Between Initialize and DeInitialize it
 * listens to the enabled-changed event and marks its expression dirty on each change, so the
 * expression is evaluated again.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Pi Enabled")]
	public class PiEnabledElement : CBBoolElement, CBComponent<PiSystem>
	{
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			PiEnabledElement.piSystem = piSystem;
		}

		public override void Initialize()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			// Each Initialize adds one handler and each DeInitialize removes one, so the two calls
			// should be paired.
			piSystem.PiEnabledStateChangedEvent += onPiEnabledStateChangedEvent;
		}

		public override void DeInitialize()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			piSystem.PiEnabledStateChangedEvent -= onPiEnabledStateChangedEvent;
		}

		public override bool GetValue()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			return (piSystem.GetEnabledState() == EnableStateEnum.Enable);
		}

		[ZalveTec.Nodes.CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}

		private void onPiEnabledStateChangedEvent(EnableStateEnum state)
		{
			// The new state is ignored, because GetValue reads the current state from PiSystem
			// when the expression is evaluated again.
			expr.SetExpressionDirty();
		}
	}
}
