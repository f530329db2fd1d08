/*
 * Serializable holder of one saved float value; the empty constructor leaves it 0.
 */
namespace ZalveTec.Variables
{
	using System;

	[Serializable]
	public class CBFloatVariableSavegameEntry
	{
		public float Value;

		public CBFloatVariableSavegameEntry()
		{
		}

		public CBFloatVariableSavegameEntry(float value)
		{
			this.Value = value;
		}
	}
}
