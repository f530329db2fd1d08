/*
 * An exception type with the standard constructors, carrying a message and an optional inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace ZalveTec.Actions
{
    public class RequiredActionMissingException : Exception
	{
        public RequiredActionMissingException()
		{ }

        public RequiredActionMissingException(string message) : base(message)
		{ }

        public RequiredActionMissingException(string message, Exception inner) : base(message, inner)
		{ }

        protected RequiredActionMissingException(SerializationInfo info, StreamingContext context)
        {}
	}
}
