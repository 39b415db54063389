/*
 * Exception type for an application id that was not found; takes a message and optionally an inner
 * exception.
 */
using System;

namespace TaldeVex.Domain.Exception
{
    public class ApplicationIdNotFoundException : ApplicationException
    {
        public ApplicationIdNotFoundException(string message) : base(message)
        {
        }
        public ApplicationIdNotFoundException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
