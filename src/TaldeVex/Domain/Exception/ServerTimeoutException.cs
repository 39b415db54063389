/*
 * Exception for server timeouts; carries a message and optionally the exception that caused the
 * timeout.
 */
using System;

namespace TaldeVex.Domain.Exception
{
    public class ServerTimeoutException : ApplicationException
    {
        public ServerTimeoutException(string message) : base(message)
        {
        }
        public ServerTimeoutException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
