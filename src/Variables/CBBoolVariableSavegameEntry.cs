/*
 * Serializable holder of one saved bool value; the empty constructor leaves it false.
 */
namespace ZalveTec.Variables
{
	using System;

	[Serializable]
	public class CBBoolVariableSavegameEntry
	{
		public bool Value;

		public CBBoolVariableSavegameEntry()
		{
		}

		public CBBoolVariableSavegameEntry(bool value)
		{
			this.Value = value;
		}
	}
}
