/*
 * Defines an exception type for HTTP errors that carries only a message.
 */
using System;

namespace TaldeVex.Core.HTTP
{
    /// <summary>
    /// HTTP exception.
    /// </summary>
	public class HTTPException : Exception
	{
        public HTTPException(string message) : base(message)
        {
        }
	}
}
