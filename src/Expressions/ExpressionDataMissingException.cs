/*
 * Exception type with the usual message and inner-exception constructors plus a serialization
 * constructor; it adds no members of its own.
 */
using System;
using UnityEngine;

namespace ZalveTec.Expressions
{
	public class ExpressionDataMissingException : Exception
	{
		public ExpressionDataMissingException()
		{
		}
	
		public ExpressionDataMissingException(string message): base(message)
		{
		}

		public ExpressionDataMissingException(string message, System.Exception inner): base(message, inner)
		{
		}

		protected ExpressionDataMissingException(System.Runtime.Serialization.SerializationInfo info,
		                                      System.Runtime.Serialization.StreamingContext context)
		{
		}
	}
}
