/*
 * ApplicationException subtype for the no-game case, forwarding a message and an optional cause.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class NoGameException : ApplicationException
	{
		public NoGameException(string message) : base(message)
		{
		}
		public NoGameException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
