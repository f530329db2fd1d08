/*
 * Exposes whether Timber is enabled as a boolean expression element, reading
 * TimberSystem.GetEnabledState each time it is asked. Initialize subscribes to the system's
 * enabled-state event so the owning expression is marked dirty when the state changes, and
 * DeInitialize removes that subscription. The system reference is static, so one lookup serves
 * every instance.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Utils;
namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Timber enabled")]
	public class TimberEnabledElement : CBBoolElement, CBComponent<TimberSystem>
	{
		private static TimberSystem timberSystem;


		public void RegisterSystem(TimberSystem timberSystem)
		{
			TimberEnabledElement.timberSystem = timberSystem;
		}

		public override void Initialize()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			timberSystem.TimberEnabledStateChangedEvent += onTimberEnabledStateChangedEvent;
		}
		public override void DeInitialize()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			timberSystem.TimberEnabledStateChangedEvent -= onTimberEnabledStateChangedEvent;
		}

		public override bool GetValue()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			return timberSystem.GetEnabledState();
		}

		private void onTimberEnabledStateChangedEvent(EnableStateEnum state)
		{
			// The state argument is not used here; GetValue recomputes the value from
			// TimberSystem.
			expr.SetExpressionDirty();
		}

		[Nodes.CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
