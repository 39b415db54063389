/*
 * Exception carrying a message and, optionally, the inner exception that caused it, both handed to
 * ApplicationException.
 */
using System;

namespace TaldeVex.Domain.Exception
{
    public class TimeSyncException : ApplicationException
    {
        public TimeSyncException(string message)
            : base(message)
        {

        }

        public TimeSyncException(string message, System.Exception inner)
            : base(message, inner)
        {

        }
    }
}
