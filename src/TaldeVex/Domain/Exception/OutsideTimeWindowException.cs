/*
 * Exception for actions outside the allowed time window; constructors forward a message and an
 * optional inner exception.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class OutsideTimeWindowException : ApplicationException
	{
		public OutsideTimeWindowException(string message) : base(message)
		{
		}
		public OutsideTimeWindowException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
