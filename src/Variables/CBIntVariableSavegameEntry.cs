/*
 * Serializable holder of one saved int value; the empty constructor leaves it 0.
 */
namespace ZalveTec.Variables
{
	using System;

	[Serializable]
	public class CBIntVariableSavegameEntry
	{
		public int Value;

		public CBIntVariableSavegameEntry()
		{
		}

		public CBIntVariableSavegameEntry(int value)
		{
			this.Value = value;
		}
	}
}
