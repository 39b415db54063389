/*
 * ApplicationException subtype for server errors, with message and message-plus-inner-exception
 * constructors.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class ServerErrorException : ApplicationException
	{
		public ServerErrorException(string message) : base(message)
		{
		}
		public ServerErrorException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
