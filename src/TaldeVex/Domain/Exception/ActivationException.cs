/*
 * Exception for activation errors. System.Exception is spelled out because this namespace's own
 * name would otherwise capture Exception.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class ActivationException : ApplicationException
	{
		public ActivationException(string message) : base(message)
		{
		}
		public ActivationException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
