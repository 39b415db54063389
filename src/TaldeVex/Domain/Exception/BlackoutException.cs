/*
 * ApplicationException subtype for blackout errors; both constructors pass straight to the base.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class BlackoutException : ApplicationException
	{
		public BlackoutException(string message) : base(message)
		{
		}
		public BlackoutException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
