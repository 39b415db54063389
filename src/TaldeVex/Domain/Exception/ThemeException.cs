/*
 * Theme-related ApplicationException; constructors forward a message and an optional inner
 * exception.
 */
using System;

namespace TaldeVex.Domain.Exception
{
	public class ThemeException : ApplicationException
	{
		public ThemeException(string message) : base(message)
		{
		}
		public ThemeException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
