/*
 * ApplicationException subtype for game format errors, with message and message-plus-cause
 * constructors.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class GameFormatException : ApplicationException
	{
		public GameFormatException(string message) : base(message)
		{
		}
		public GameFormatException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
