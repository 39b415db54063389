/*
 * ApplicationException subtype for analytics errors, built from a message and optionally the
 * exception that caused it.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class AnalyticsException : ApplicationException
	{
		public AnalyticsException(string message) : base(message)
		{
		}
		public AnalyticsException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
