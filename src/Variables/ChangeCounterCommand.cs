/*
 * Command that steps an int counter variable up or down by a parameter amount and can then keep it
 * within a min and max range, by clamping or wrapping, before writing it back through the shared
 * VariableSystem. Skipping runs the same change, so a skipped command still updates the counter.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;
	using UnityEngine.Playables;

	[CBStatementMenuEntry("Variables/Change Counter")]
	public class ChangeCounterCommand : CBCommand, CBComponent<VariableSystem>
	{
		[SerializeField] private CBIntVariableData counter;
		[SerializeField] private IncrementOperatorsEnum incrementOperator;
		[CBIntActionParameter]
		[SerializeField] private CBActionParameter step;
		[SerializeField] private bool fixedRange;
		[CBIntActionParameter]
		[SerializeField] private CBActionParameter min;
		[CBIntActionParameter]
		[SerializeField] private CBActionParameter max;
		[SerializeField] private WrapModeEnum wrapMode;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			ChangeCounterCommand.variableSystem = variableSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{

		}

		public override void StartExecution()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			int newValue = variableSystem.Evaluate(counter);

			// For an operator other than Decrement or Increment, the step is read but not applied.
			int trueStep = CBActionParamaterUtils.TryGetIntValue(step);
			switch (incrementOperator)
			{
				case IncrementOperatorsEnum.Decrement:
					newValue -= trueStep;
					break;
				case IncrementOperatorsEnum.Increment:
					newValue += trueStep;
					break;
			}

			// Range limits apply after the step; with fixedRange off the stepped value is written
			// as is.
			if (fixedRange)
			{
				int trueMin = CBActionParamaterUtils.TryGetIntValue(min);
				int trueMax = CBActionParamaterUtils.TryGetIntValue(max);
				switch (wrapMode)
				{
					case WrapModeEnum.Clamp:
						newValue = Int.Clamp(newValue, trueMin, trueMax);
						break;
					case WrapModeEnum.Repeat:
						newValue = Int.Repeat(newValue, trueMin, trueMax);
						break;
				}
			}

			// Written even when the value did not change.
			variableSystem.Set(counter, newValue);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
