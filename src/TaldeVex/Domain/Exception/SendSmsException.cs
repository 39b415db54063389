/*
 * Exception for failures to send an SMS; both constructors forward to the base class.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class SendSmsException : ApplicationException
	{
		public SendSmsException(string message) : base(message)
		{
		}
		public SendSmsException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
