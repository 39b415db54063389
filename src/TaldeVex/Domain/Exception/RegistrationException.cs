/*
 * ApplicationException subtype for registration errors, forwarding a message and an optional
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class RegistrationException : ApplicationException
	{
		public RegistrationException(string message) : base(message)
		{
		}
		public RegistrationException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
