/*
 * An exception type with the usual constructor set: none, a message, a message plus an inner
 * exception, and a serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ZalveTec.Databases {
	public class DatabaseEntryNotFoundException : Exception {

		public DatabaseEntryNotFoundException() { }
		public DatabaseEntryNotFoundException(string message) : base(message) { }
		public DatabaseEntryNotFoundException(string message, Exception inner) : base(message, inner) { }
		protected DatabaseEntryNotFoundException(SerializationInfo info, StreamingContext context) { }

	}
}
