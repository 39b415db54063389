/*
 * Signals a failure to join a game; both constructors forward to ApplicationException unchanged.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class JoinGameException : ApplicationException
	{
		public JoinGameException(string message) : base(message)
		{
		}
		public JoinGameException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
