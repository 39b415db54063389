/*
 * Payment-related ApplicationException with a message-only and a message-plus-inner-exception
 * constructor.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class PaymentException : ApplicationException
	{
		public PaymentException(string message) : base(message)
		{
		}
		public PaymentException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
