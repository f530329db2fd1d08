/*
 * Exception the variable links throw when no variable asset is assigned, with the usual exception
 * constructors including a serialization one.
 */
namespace ZalveTec.Variables
{
	using System;

	public class VariableDataMissingException : Exception
	{
		public VariableDataMissingException()
		{ }

		public VariableDataMissingException(string message)
			: base(message)
		{ }

		public VariableDataMissingException(string message, Exception inner)
			: base(message, inner)
		{ }

		protected VariableDataMissingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { }
	}
}
